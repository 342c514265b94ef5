/*
 * Turns mouse and keyboard input into one queued action for the owning actor each time OnUpdate
 * runs. A left click stores a target tile in cursorDestination. While that target is set, every
 * later call asks MoveToCursor for one step along a freshly found path. A right click queues a
 * fireball at the clicked tile. W, A, S and D each move one tile or, when the way is blocked,
 * melee an enemy on that tile, then return, so L and Space are not read in that call. Later
 * SetAction calls replace earlier ones, so a key handled in the same call overrides a pending
 * cursor step.
 */
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/AI/AI_Player")]
	public class AI_Player : AI
	{		
		/// <summary>
		/// Sentinel for no pending cursor target, compared with != on every update; a click that
		/// resolved to exactly (-1, -1) would look the same as no target.
		/// </summary>
		static Vector2 CURSOR_DESTIONATION_INVALID = new Vector2(-1f, -1f);
		Vector2 cursorDestination = CURSOR_DESTIONATION_INVALID;

		public override void OnUpdate ()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Vector2 mousePosition = new Vector2();
				// The target is replaced only when this returns true; otherwise any earlier target
				// stays in place.
				if (Utilities.MousePosition(ref mousePosition))
				{
					cursorDestination = mousePosition;
				}
			}
			
        	// The path is not stored but recomputed on each call, so every update yields at most
        	// one MoveTo step toward the saved tile.
        	if (cursorDestination != CURSOR_DESTIONATION_INVALID)
        	{
        		MoveToCursor();
        	}
			
			if (Input.GetMouseButtonDown(1))
			{
				Vector2 mousePosition = new Vector2();
				if (Utilities.MousePosition(ref mousePosition))
				{
					// The clicked tile is passed as info; the fireball's CanPerform casts it to
					// Vector2 and checks range, mana and cooldown.
					if (owner.CanPerform<Action_Spell_Fireball>(mousePosition))
					{
						owner.SetAction<Action_Spell_Fireball>(new Vector2(mousePosition.x, mousePosition.y));
					}	
				}
			}
			
        	// If the tile above is not walkable, that same tile is tried as a melee target; if
        	// neither works, no action is set, yet the return still skips L and Space.
        	if (Input.GetKeyDown(KeyCode.W))
        	{
        		if (owner.CanPerform<Action_MoveUp>())
        		{
        			owner.SetAction<Action_MoveUp>();
        		}
        		else if (owner.CanPerform<Action_MeleeAttack>(owner.GetPosition() + Vector2.up))
        		{
        			owner.SetAction<Action_MeleeAttack>(owner.GetPosition() + Vector2.up);
        		}
        		return;
        	}

        	if (Input.GetKeyDown(KeyCode.S))
        	{
        		if (owner.CanPerform<Action_MoveDown>())
        		{
        			owner.SetAction<Action_MoveDown>();
        		}
        		else if (owner.CanPerform<Action_MeleeAttack>(owner.GetPosition() + Vector2.down))
        		{
        			owner.SetAction<Action_MeleeAttack>(owner.GetPosition() + Vector2.down);
        		}
        		return;
        	}

        	if (Input.GetKeyDown(KeyCode.A))
        	{
        		if (owner.CanPerform<Action_MoveLeft>())
        		{
        			owner.SetAction<Action_MoveLeft>();
        		}
        		else if (owner.CanPerform<Action_MeleeAttack>(owner.GetPosition() + Vector2.left))
        		{
        			owner.SetAction<Action_MeleeAttack>(owner.GetPosition() + Vector2.left);
        		}
        		return;
        	}

        	if (Input.GetKeyDown(KeyCode.D))
        	{
        		if (owner.CanPerform<Action_MoveRight>())
        		{
        			owner.SetAction<Action_MoveRight>();
        		}
        		else if (owner.CanPerform<Action_MeleeAttack>(owner.GetPosition() + Vector2.right))
        		{
        			owner.SetAction<Action_MeleeAttack>(owner.GetPosition() + Vector2.right);
        		}
        		return;
        	}

        	if (Input.GetKeyDown(KeyCode.L))
        	{
        		// Index 0 is the first inventory slot, so this fails when the inventory is empty.
        		if (owner.CanPerform<Action_DropItem>(0))
        		{
        			owner.SetAction<Action_DropItem>(0);
        		}
        	}

        	// Space always sets some action: pick up wins over a teleport on the same tile, and
        	// Idle is the fallback, so the key can be used just to spend a turn.
        	if (Input.GetKeyDown(KeyCode.Space))
        	{
        		if (owner.CanPerform<Action_PickUpItem>())
        		{
        			owner.SetAction<Action_PickUpItem>();
        		}
        		else if (owner.CanPerform<Action_InteractWithTeleport>())
        		{
        			owner.SetAction<Action_InteractWithTeleport>();
        		}
        		else
        		{
        			owner.SetAction<Action_Idle>();
        		}
        	}
		}

		/// <summary>
		/// Takes one step toward cursorDestination and clears the target when the path has zero
		/// length or its next point is not walkable, so no further steps happen until another
		/// click.
		/// </summary>
		private void MoveToCursor()
		{
			Path path = PathFindSystem.FindPath(owner.GetPosition(), cursorDestination, false, false, false);
        	
			// if there is no path, or we got to our destination, stop
			if (path.GetDistance() == 0)
			{
				owner.SetAction<Action_Idle>();
				cursorDestination = CURSOR_DESTIONATION_INVALID;
				return;
			}
			
			// otherwise, get the next best point and move there
			Vector2 nextPoint = path.GetNextPoint();
			
			// Action_MoveTo.CanPerform is not called here, so this walkability check is the only
			// test before the step is queued; mana and cooldown are not checked.
			if (Framework.map.IsNodeWalkable((int) nextPoint.x, (int) nextPoint.y))
			{
				owner.SetAction<Action_MoveTo>(nextPoint);
			}
			else
			{
				// we can't get there
				owner.SetAction<Action_Idle>();
				cursorDestination = CURSOR_DESTIONATION_INVALID;
			}
		}		
	}
}
