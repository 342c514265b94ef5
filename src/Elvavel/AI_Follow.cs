/*
 * Moves an actor toward the main actor on each step and replaces the standard aggro and evade
 * logic. With no main actor it idles. Beyond 8 by direct distance it wanders. Otherwise it follows
 * the path, stepping while the path is longer than 1, and attacks in melee once closer.
 */
using UnityEngine;

//_______________________________________________________________________________________________________
// Elvavel.AI_Follow: Simple AI that will follow main actor.
//
// To install, simply add this class to an Actor.
//_______________________________________________________________________________________________________
namespace Elvavel {
	[AddComponentMenu("Scripts/Elvavel/AI/AI_Follow")]
	public class AI_Follow : AI {
        public override void OnUpdate() {
			Actor target = Framework.MainActor;
			if(target == null) { owner.SetAction<Action_Idle>(); return; }

			// Distance is measured straight, not by pathfinding, so a main actor 8 away behind a
			// wall still counts as near.
			if(!IsTargetNearby(owner, target, 8, false)) {
				PerformRandomWalkBehaviour(25);
				return;
			}

			Path path = PathFindSystem.FindPath(owner, target, false, false, false);
			if(path.GetDistance() > 1) { 
				Vector2 step = path.GetNextPoint();
				owner.SetAction<Action_MoveTo>(step);
			} else if(owner.CanPerform<Action_MeleeAttack>(target.GetPosition())) owner.SetAction<Action_MeleeAttack>(target.GetPosition());
			else owner.SetAction<Action_Idle>();
		}
	}
}
