/*
 * Moves the owner straight to the tile given as a Vector2; AI_Player and AI_Spell_Fireball queue
 * it for single path steps. Unlike the one-tile moves, its CanPerform also applies the base mana
 * and cooldown test, and its energy cost scales inversely with movement speed.
 */
using System;
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_MoveTo")]
	public class Action_MoveTo : Action
	{
		public override bool CanPerform(object info)
		{
			// check if next location is empty
			Vector2 destination = (Vector2) info;
			
			if ((base.CanPerform(info)) && (Framework.map.IsNodeWalkable((int) destination.x, (int) destination.y)))
			{
				return true;
			}
			
			return false;
		}
		
		public override void Perform(object info)
		{
			base.Perform(info);
			Vector2 theirPos = (Vector2) info;
			Framework.map.MoveActorTo(owner, (int) theirPos.x, (int) theirPos.y);
		}
		
		public override int GetEnergyCost()
		{
			return (int) (1000f * turnCost / (owner.GetTotalStatistics().movementSpeed.Current / 100f));
		}
	}
}
