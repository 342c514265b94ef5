using UnityEngine;
using System.Collections.Generic;

//_______________________________________________________________________________________________________
// Elvavel.AI: Main AI class.
//
// Allows configuring an actor to act automatically in a very customizable way.
//
// To install, simply add this class to an Actor.
//_______________________________________________________________________________________________________
namespace Elvavel {
	[AddComponentMenu("Scripts/Elvavel/AI/AI")]
	public class AI : MonoBehaviour {
		//_______________________________________________________________________________________________________
		public enum State { Passive, Aggressive }

		//_______________________________________________________________________________________________________
		// Simple way to configure movement logic.
		public enum Movement { 
			Idle, 		// This actor will always do nothing when not attacking.
			Wander 	// This actor will randomly walk around when not attacking.
		}

		protected State state;		// This is whether or not this actor is currently aggressive towards any Faction.

		public Movement movement;	// How this AI moves when not aggressive.

		[Tooltip("This actor will never become aggressive.")]
		public bool isPacifist;		// If true, then this AI will never become aggressive.

		[Tooltip("Once an unfriendly actor is this distance or closer from this actor, this actor will begin being aggressive.")]
		public int aggroDistance; 	// If > 0, then once a foe is less than this distance away, then this actor will turn aggressive.

		[Tooltip("Once an unfriendly actor is this distance away or closer from this actor, this actor will start moving away from it.")]
		public int evadeDistance; 	// If > 0, then this actor will always try to stay this distance away from foes.

		// These delegates are called OnAggressive and OnPassive if you need to react to these events given the simple configuration above.
		public delegate void OnPassive();
		public OnPassive onPassive;

		public delegate void OnAggressive();
		public OnAggressive onAggressive;

		// Simply override one of these delegates if you want greater control over what happens when this AI is either passive or aggressive.
		// If you specify a delegate, all standard AI logic will be skipped programmatically, so be aware of this!
		public delegate void OnPassiveBehaviour();
		public OnPassiveBehaviour onPassiveBehaviour;

		public delegate void OnAggressiveBehaviour();
		public OnAggressiveBehaviour onAggressiveBehaviour;

		private Actor target; // If aggressive, this is who this AI will target.
		protected Actor owner; // This is who the owner of this AI is.

		//_______________________________________________________________________________________________________
		private void Awake() { owner = GetComponent<Actor>(); }

		//_______________________________________________________________________________________________________
		// Call this in your OnUpdate or whenever you want the AI to step.
		public virtual void OnUpdate() {
			PerformStandardAI();
		}

		//_______________________________________________________________________________________________________
		// This function will run the standard AI Logic that you can configure using Aggro Distance, Evade Distance, and Movement.
		// You can simply call this method inside an OnUpdate for the configurability of this class.
		public void PerformStandardAI() {
			// Triggers are checked before behaviour, so an actor that turns aggressive this step
			// acts aggressively in the same step.
			if(state == State.Passive) CheckNormalTriggers();
			if (state == State.Passive) { if(onPassiveBehaviour == null) PassiveBehaviour(); else onPassiveBehaviour(); }
			else {
				// Aggressive actors first recheck their target; if that drops them to passive they
				// idle for this step instead of running passive behaviour.
				if(state == State.Aggressive) CheckAggresiveTriggers();
				if(state == State.Passive) owner.SetAction<Action_Idle>(); // Something in CheckAggresiveTriggers() must have reset the state to passive.
				else if(state == State.Aggressive) { if(onAggressiveBehaviour == null) AggressiveBehaviour(); else onAggressiveBehaviour(); }
			}
		}

		//_______________________________________________________________________________________________________
		private void CheckNormalTriggers() { // When this AI is passive, how does it get to aggressive?
			if(isPacifist) return;

			if(aggroDistance > 0) {
				// Only the opposing faction is searched: BadGuys look for GoodGuys, and every
				// other faction looks for BadGuys.
				List<Actor> neighbors = Framework.map.GetActorsWithinCircle((int)owner.GetPosition().x, (int)owner.GetPosition().y, aggroDistance, (owner.faction == Actor.Faction.BadGuys) ? Actor.Faction.GoodGuys : Actor.Faction.BadGuys);
				for(int i=0; i<neighbors.Count; i++) {
					// The circle search is a coarse filter; the path distance must also be within
					// range, so foes behind walls farther by path are ignored. The first match
					// becomes the target.
					if(IsTargetNearby(owner, neighbors[i], aggroDistance, true)) { SetToAggressive(neighbors[i]); break; }
				}
			}
		}

		//_______________________________________________________________________________________________________
		private void CheckAggresiveTriggers() { // When this AI is aggressive, how does it go back to passive?
			// Aggression ends when the target is gone or its path distance goes beyond
			// aggroDistance. With aggroDistance 0 only a target at path distance 0 keeps it
			// aggressive.
			if(target == null || !IsTargetNearby(owner, target, aggroDistance, true)) SetToPassive();
		}

		//_______________________________________________________________________________________________________
		// Simple passive behaviours that you can configure.
		private void PassiveBehaviour() {
			// Evasion takes priority over movement; when it acts, the configured movement is
			// skipped this step.
			if(evadeDistance > 0 && EvasionBehaviour()) return;

			switch(movement) {
			case Movement.Idle: owner.SetAction<Action_Idle>(); break;
			case Movement.Wander: PerformRandomWalkBehaviour(25); break;
			}
		}

		//_______________________________________________________________________________________________________
		// Simple aggressive behaviours that you can configure.
		private void AggressiveBehaviour() {
			if(evadeDistance > 0 && EvasionBehaviour()) return;

			// A path distance above 1 means the target is not adjacent, so the actor steps along
			// the path; otherwise it tries a melee attack at the target's position.
			Path path = PathFindSystem.FindPath(owner, target, false, false, false);
			if(path.GetDistance() > 1) {
				Vector2 step = path.GetNextPoint();
				owner.SetAction<Action_MoveTo>(step);
			}
			else if(owner.CanPerform<Action_MeleeAttack>(target.GetPosition())) owner.SetAction<Action_MeleeAttack>(target.GetPosition());
			else owner.SetAction<Action_Idle>();
		}

		//_______________________________________________________________________________________________________
		private bool EvasionBehaviour() {
			// Only the first foe returned is fled from, even when several are within range.
			List<Actor> neighbors = Framework.map.GetActorsWithinCircle((int)owner.GetPosition().x, (int)owner.GetPosition().y, evadeDistance, (owner.faction == Actor.Faction.BadGuys) ? Actor.Faction.GoodGuys : Actor.Faction.BadGuys);
			if(neighbors.Count == 0) return false;
			
			Vector2 direction = (owner.GetPosition()-neighbors[0].GetPosition());
			direction.Normalize();
			// Rounding the unit vector gives a single grid step, diagonal included. Example: a foe
			// straight left gives direction (1,0), so the step is +1 in x; a diagonal (0.71,0.71)
			// rounds to (1,1).
			int dx = (int)Mathf.Round(direction.x);
			int dy = (int)Mathf.Round(direction.y);
			
			Vector2 awayPoint = owner.GetPosition()+new Vector2(dx, dy);
			
			// True is returned even when the move is blocked, so a blocked evader idles rather
			// than falling back to normal movement.
			if(owner.CanPerform<Action_MoveTo>(awayPoint)) { owner.SetAction<Action_MoveTo>(awayPoint); return true; }
			else { owner.SetAction<Action_Idle>(); return true; }
		}

		//_______________________________________________________________________________________________________
		// Public API.

		/// Sets this AI to be aggressive towards attacker. If this AI is usually passive, it will always become aggressive towards this attacker.
		public void OnAttacked(Actor attacker) { SetToAggressive(attacker); }

		/// Sets this AI to be aggressive towards target. If this AI is usually passive, it will always become aggressive towards this attacker.
		public void SetToAggressive(Actor target) { 
			// The target is replaced even when already aggressive, but onAggressive fires only on
			// the passive-to-aggressive change.
			this.target = target;
			if(state == State.Passive && onAggressive != null) onAggressive();
			state = State.Aggressive;
		}

		//_______________________________________________________________________________________________________
		/// Resets this AI to passive. This will always happen naturally, but you can cause this to happen faster by calling this method.
		public void SetToPassive() { 
			// onPassive fires only on a real change from aggressive, so repeated calls don't
			// repeat it.
			this.target = null;
			if(state == State.Aggressive && onPassive != null) onPassive();
			state = State.Passive;
		}

		//_______________________________________________________________________________________________________
		protected bool IsTargetNearby(Actor actor, Actor target, int thresholdDistance, bool usePathFind) {
			// With pathfinding, distance is the length of the walkable route; otherwise a direct
			// distance between the actors is used.
			if(usePathFind) {
				Path path = PathFindSystem.FindPath(actor, target, false, false, false);
				return (path.GetDistance() <= thresholdDistance);
			} else { return (Utilities.GetDistanceBetweenActors(actor, target) <= thresholdDistance); }
		}

		//_______________________________________________________________________________________________________
		protected void PerformRandomWalkBehaviour(int chanceToRemainIdle=25) {
			// Random.Range with ints excludes the upper bound, so 0 to 99 gives chanceToRemainIdle
			// percent odds of idling; 25 means one in four.
			if(Random.Range(0, 100) < chanceToRemainIdle) {
				owner.SetAction<Action_Idle>();
				return;
			}

			// One of four directions is picked; if that move is blocked the actor idles rather
			// than trying another direction.
			switch(Random.Range(0, 4)) {
			case 0: if(owner.CanPerform<Action_MoveUp>()) { owner.SetAction<Action_MoveUp>(); return; } break;
			case 1: if(owner.CanPerform<Action_MoveDown>()) { owner.SetAction<Action_MoveDown>(); return; } break;
			case 2: if(owner.CanPerform<Action_MoveLeft>()) { owner.SetAction<Action_MoveLeft>(); return; } break;
			case 3: if(owner.CanPerform<Action_MoveRight>()) { owner.SetAction<Action_MoveRight>(); return; } break;
			}

			owner.SetAction<Action_Idle>();
		}

		//_______________________________________________________________________________________________________
		public virtual string Serialize(Framework.LoadStyle loadStyle) { return " | "; }

		public virtual void Deserialize(Framework.LoadStyle loadStyle, string fileLine) { }
    }
}
