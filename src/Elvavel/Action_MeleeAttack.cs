/*
 * Attacks an adjacent actor of another faction on the tile passed as a Vector2. CanPerform needs
 * an actor there, a different faction and a Manhattan distance of exactly 1, such as (2,3) to
 * (2,4), before the base mana and cooldown test. Perform looks the actor up again and calls
 * Combat.Perform.
 */
using System;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_MeleeAttack")]
	public class Action_MeleeAttack : Action
	{
        public override bool CanPerform(object info)
        {
			Vector2 theirPos = (Vector2) info;
			Actor other = Framework.map.GetActorAt((int) theirPos.x, (int) theirPos.y);
			
			if ((other != null) && // actor exists
				(!owner.CompareActorFaction(other)) && // they are not our friend
				(Utilities.ManhattanDistance(owner.GetPosition(), other.GetPosition()) == 1))
			{
				return base.CanPerform(info);
			}
			
			return false;
        }
        
		public override void Perform(object info)
		{
			base.Perform(info);
			Vector2 theirPos = (Vector2) info;
			Actor other = Framework.map.GetActorAt((int) theirPos.x, (int) theirPos.y);
			Combat.Perform(owner, other);
		}
	}
}
