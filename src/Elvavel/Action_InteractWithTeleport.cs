/*
 * Lets an actor use a teleport object on its own tile. CanPerform accepts only a general object
 * whose map object type is GeneralObject and whose behaviour is Teleport. Perform does not move
 * the actor itself; it adds PerformMapLoading to the map's end-of-turn delegate. That handler
 * removes the owner from the map and registers it again at the teleport's spawn position. For
 * every option except Same, it first loads, saves and destroys the target map.
 */
using System;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_InteractWithTeleport")]
	public class Action_InteractWithTeleport : Action
	{
		public override bool CanPerform(object info = null)
		{
			GeneralObject generalObj = Framework.map.GetNodeAt((int) owner.GetPosition().x, (int) owner.GetPosition().y).generalObj;
			
			if (generalObj == null)
			{
				return false;
			}
			
			if (generalObj.GetMapObject().objectType != MapObject.ObjectType.GeneralObject)
			{
				return false;
			}
			
			if (generalObj.behaviour != GeneralObject.Behaviour.Teleport)
			{
				return false;
			}
			
			return true;
		}
		
		public override void Perform(object info = null)
		{
			base.Perform(info);	
			// The move runs when the map invokes delegateOnTurnEnd rather than in the middle of
			// this action.
			Framework.map.delegateOnTurnEnd += PerformMapLoading;
		}
		
		void PerformMapLoading()
		{
			// The teleport is looked up again from the owner's position at that moment, so the
			// owner must still be standing on it.
			GeneralObject generalObj = Framework.map.GetNodeAt((int) owner.GetPosition().x, (int) owner.GetPosition().y).generalObj;
			switch (generalObj.teleport_mapLoadOption)
			{
				// Next loads map ID 0, Previous loads MapLoader.instance.previousMapID and
				// Explicit loads teleport_loadMapID; apart from that, the three cases run the same
				// steps.
				case GeneralObject.Teleport_MapLoadOption.Next:
				{
					Framework.RemoveMapObject(owner.GetMapObject());
					Map mapNext = Framework.LoadMap(0);
					
					// A randomized spawn is resolved only once: the flag is cleared, and
					// Framework.NewMapStartPos, read after LoadMap, is stored as the fixed spawn
					// position for later uses.
					if (generalObj.teleport_randomizeSpawnPosition)
					{
						generalObj.teleport_randomizeSpawnPosition = false;
						generalObj.teleport_spawnPosition = Framework.NewMapStartPos;
					}
					
					Framework.SaveMap(mapNext);
					Framework.DestroyMap(mapNext);	
					
					Framework.RegisterMapObject(owner.GetMapObject(), (int) generalObj.teleport_spawnPosition.x, (int) generalObj.teleport_spawnPosition.y);
					break;
				}
				
				case GeneralObject.Teleport_MapLoadOption.Previous:
				{
					Framework.RemoveMapObject(owner.GetMapObject());
					Map mapNext = Framework.LoadMap(MapLoader.instance.previousMapID);
					
					if (generalObj.teleport_randomizeSpawnPosition)
					{
						generalObj.teleport_randomizeSpawnPosition = false;
						generalObj.teleport_spawnPosition = Framework.NewMapStartPos;
					}
					
					Framework.SaveMap(mapNext);
					Framework.DestroyMap(mapNext);	
					
					Framework.RegisterMapObject(owner.GetMapObject(), (int) generalObj.teleport_spawnPosition.x, (int) generalObj.teleport_spawnPosition.y);
					break;
				}
				
				case GeneralObject.Teleport_MapLoadOption.Explicit:
				{
					Framework.RemoveMapObject(owner.GetMapObject());
					Map mapNext = Framework.LoadMap(generalObj.teleport_loadMapID);
					
					if (generalObj.teleport_randomizeSpawnPosition)
					{
						generalObj.teleport_randomizeSpawnPosition = false;
						generalObj.teleport_spawnPosition = Framework.NewMapStartPos;
					}
					
					Framework.SaveMap(mapNext);
					Framework.DestroyMap(mapNext);	
					
					Framework.RegisterMapObject(owner.GetMapObject(), (int) generalObj.teleport_spawnPosition.x, (int) generalObj.teleport_spawnPosition.y);
					break;
				}
				
				// Same keeps the current map and only re-registers the owner at the spawn
				// position.
				case GeneralObject.Teleport_MapLoadOption.Same:
				{
					Framework.RemoveMapObject(owner.GetMapObject());
					
					Framework.RegisterMapObject(owner.GetMapObject(), (int) generalObj.teleport_spawnPosition.x, (int) generalObj.teleport_spawnPosition.y);
					break;
				}
			}			
		}
	}
}
