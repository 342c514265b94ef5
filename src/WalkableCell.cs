/*
 * Sprite cell carrying a walkability flag, walkable by default, for pathfinding.
 */
using UnityEngine;
using Gamelogic.Grids;

public class WalkableCell : SpriteCell
{
	private bool isWalkable = true;

	public bool IsWalkable
	{
		get
		{
			return isWalkable;
		}
		set
		{
			isWalkable = value;
		}
	}

	public void OnClick()
	{

	}
}
