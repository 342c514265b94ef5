/*
 * Holds an inspector-edited list of actor prefabs that MapGenerator.SpawnActors places on a
 * generated map, at either a random position or a fixed one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Actors/ActorGenerator")]
	/// <summary>
	/// Actor generator for procedurally generated maps.
	/// </summary>
	public class ActorGenerator : MonoBehaviour
	{
		[System.Serializable]
		public class Actor
		{
			public GameObject actor;
			public bool randomizePosition;
			public Vector2 position;
		}

		public List<Actor> actors = new List<Actor> ();
	}
}
