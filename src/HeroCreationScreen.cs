/*
 * A GameScreen whose empty Start runs no setup of its own.
 */
using UnityEngine;

public class HeroCreationScreen : GameScreen
{
	void Start()
	{

	}
}
