/*
 * Base component for actor actions, holding their tuning values and a cooldown counter that the
 * owner ticks each turn. The owner checks CanPerform, stores the action with SetAction, then calls
 * Perform with the same info object, which spends mana and restarts the cooldown. GetEnergyCost
 * converts turnCost into energy units.
 */
using System;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actions/Action")]
	public class Action : MonoBehaviour
	{	
		[Tooltip("Name of this Action")]
		public string Name;
		[Tooltip("How many turns to wait before this Action can be performed again.")]
		public int cooldown;
		[Tooltip("How many turns this Action takes when performed.")]
		public float turnCost;
		[Tooltip("How much mana this Action consumes from the Actor.")]
		public float manaCost;
		[Tooltip("How many tiles this Action can travel. Only useful for Actions which have a certain range limit or requirement.")]
		public int range;
		[Tooltip("Statistics of this Action.")]
        public Statistics stats;
		
		protected int cooldownCount; // how many more turns until we can use this action
		protected Actor owner;
		
        public void SetOwner(Actor owner)
        {
            this.owner = owner;
        }		
		
        public virtual bool CanPerform(object info)
        {
            // Ready only when the cooldown has run out and the item-adjusted current mana from
            // GetTotalStatistics covers manaCost.
            return !IsOnCooldown() && owner.GetTotalStatistics().mana.Current >= manaCost;
        }
		
		protected void Perform()
		{
			cooldownCount = cooldown;
		}
		
        public virtual void Perform(object info)
        {
			// Mana is taken from the base statistics, not from the item-adjusted total that
			// CanPerform reads.
			owner.statistics.mana.Modify(-manaCost);
			Perform();
        }
        
        public bool IsOnCooldown()
        {
        	return cooldownCount != 0;
        }
        
        public int RemainingCooldown()
        {
	        return cooldownCount;
        }
        
        public virtual string GetDescription()
        {
        	return "Return what your action does!";
        }
        
        // how much time this action takes to perform
		public virtual int GetEnergyCost()
		{
			// One turn is 1000 energy units, so a turnCost of 1.5 gives 1500; any fraction left
			// after the multiply is truncated.
			return (int) (1000f * turnCost);
		}

        public virtual void OnTurnEnd()
        {
        	// Counts down by one per turn and stops at 0; for example, cooldown 3 keeps
        	// IsOnCooldown true until three OnTurnEnd calls have passed after Perform.
        	cooldownCount = Mathf.Max(0, cooldownCount -= 1);
        }
	}
}
