/*
 * Casts a fireball at a target tile passed as a Vector2. CanPerform accepts only tiles returned by
 * Framework.GetPointsAround within range, then applies the base mana and cooldown test. Perform
 * spawns the fireball actor on the caster's tile with the caster's faction, so its AI skips
 * allies, and hands it the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_Spell_Fireball")]
	public class Action_Spell_Fireball : Action
	{		
        public override bool CanPerform(object info)
        {
			Vector2 destination = (Vector2) info;
			List<Vector2> targetLocs = Framework.GetPointsAround(owner.GetPosition(), range, true, true, false);
			
			if (targetLocs.Contains(destination))
			{
				return base.CanPerform(info);
			}
			return false;
        }
        
		public override void Perform(object info)
		{
			base.Perform(info);
			
			Actor fireball = Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, "Actor_Spell_Fireball", (int) owner.GetPosition().x, (int) owner.GetPosition().y);
			fireball.faction = owner.faction;
			fireball.GetComponent<AI_Spell_Fireball>().destination = (Vector2) info;
		}
	}
}
