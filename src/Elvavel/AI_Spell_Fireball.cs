/*
 * Drives a fireball projectile one tile per update toward destination and removes it when it hits,
 * arrives or is blocked. Each call first looks for an actor of another faction on its own tile
 * and, if one is found, damages it through Combat.Perform and destroys itself. Otherwise it queues
 * a MoveTo to the next point of a fresh path. destination is set by Action_Spell_Fireball on cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/AI/AI_Spell_Fireball")]
	public class AI_Spell_Fireball : AI
	{		
		public Vector2 destination;
		
		public override void OnUpdate ()
		{
			Path path = PathFindSystem.FindPath(owner.GetPosition(), destination, true, true, true);
			
			// check if we hit something
			List<Actor> actors = Framework.map.GetActorsAt((int) owner.GetPosition().x, (int) owner.GetPosition().y);
			// Only the first non-allied actor on the tile is hit, because the method returns right
			// after it.
			for (int i = 0; i < actors.Count; ++i)
			{
				if (!actors[i].CompareActorFaction(owner))
				{
					Combat.Perform(owner, actors[i], 1f);
					owner.SetAction<Action_Idle>();
					Framework.DestroyMapObject(owner.GetMapObject());
					return;
				}
			}
			
			if (path.GetDistance() == 0)
			{
				owner.SetAction<Action_Idle>();
				Framework.DestroyMapObject(owner.GetMapObject());
				return;
			}
			
			Vector2 nextPoint = path.GetNextPoint();
			if (Framework.map.IsNodeWalkable((int) nextPoint.x, (int) nextPoint.y, true))
			{
				owner.SetAction<Action_MoveTo>(nextPoint);
			}
			else
			{
				owner.SetAction<Action_Idle>();
				Framework.DestroyMapObject(owner.GetMapObject());
			}
		}
		
		public override string Serialize(Framework.LoadStyle loadStyle)
		{
			// Writes "x y |" with coordinates truncated to ints; Deserialize reads the first two
			// space-separated fields back.
			return string.Empty + (int) destination.x + " " + (int) destination.y + " |";
		}
		
		public override void Deserialize(Framework.LoadStyle loadStyle, string fileLine)
		{
			base.Deserialize(loadStyle, fileLine);
			string[] splits = fileLine.Split(' ');
			
			destination.x = System.Int32.Parse(splits[0]);
			destination.y = System.Int32.Parse(splits[1]);
		}
	}
}
