/*
 * Moves the owner one tile down (y minus 1) when that tile is walkable; CanPerform skips the base
 * mana and cooldown test.
 */
using System;
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_MoveDown")]
	public class Action_MoveDown : Action
	{
		public override bool CanPerform(object info = null)
		{
			// check if next location is empty
			Vector2 dest = owner.GetPosition() + Vector2.down;
			
			if (Framework.map.IsNodeWalkable((int) dest.x, (int) dest.y))
			{
				return true;
			}
			
			return false;
		}
		
		public override void Perform(object info = null)
		{
			base.Perform(info);			
			Framework.map.MoveActorRelative(owner, 0, -1);
		}
	
		public override int GetEnergyCost()
		{
			// Movement speed 100 is the baseline: with turnCost 1, speed 200 costs 500 and speed
			// 50 costs 2000.
			return (int) (1000f * turnCost / (owner.GetTotalStatistics().movementSpeed.Current / 100f));
		}
	}
}
