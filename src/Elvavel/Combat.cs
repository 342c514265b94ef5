using UnityEngine;

namespace Elvavel
{	
	public class Combat 
	{		
        /// <summary>
        /// The multiplier parameter is accepted but not applied to the damage.
        /// </summary>
        public static void Perform(Actor attacker, Actor defender, float multiplier = 1f)
        {
			// Attacking an actor already at minimum health does nothing, so a kill is never
			// counted twice.
			if (defender.GetTotalStatistics().health.ReachedMin())
			{
				return;
			}
			
			// henceforth, defender is alive
			
			if (Random.Range(0, 100) < defender.GetTotalStatistics().evasionChance.Current)
			{
				// evaded!
				defender.OnEvade(defender, attacker);
				return;
			}
			
			float damageToGive = attacker.GetTotalStatistics().attack.Current;
			
			// critical check
			if (Random.Range(0, 100) < attacker.GetTotalStatistics().criticalChance.Current)
			{
				// critical!
				attacker.OnCritical(attacker, defender);
				// The critical damage bonus is a percent: attack 10 with criticalDamage 50 deals
				// 15.
				damageToGive *= 1f + (attacker.GetTotalStatistics().criticalDamage.Current / 100f);
			}
			
			// for now, just take damage from health, we will create different damage types later
			defender.statistics.health.Modify(-damageToGive);
			
			// notify us that we gave some damage to our enemy
			attacker.OnDamageGiven(attacker, defender, damageToGive);
			
			// notify our enemy that he/she took some damage from us
			defender.OnDamageTaken(defender, attacker, damageToGive);
			
			if (defender.GetTotalStatistics().health.ReachedMin())
			{
				// notify the attacker that we killed this guy

				float experienceToGain = defender.GetTotalStatistics().experienceYield.Current;
				// The attacker receives the experience, so a fireball actor that gets a kill takes
				// it instead of its caster.
				Actor actorToReceiveExperience = attacker;
				// Handlers may change experienceToGain by ref before the gained value is reported.
				actorToReceiveExperience.OnExperienceToGain(actorToReceiveExperience, ref experienceToGain);
				actorToReceiveExperience.OnExperienceGained(actorToReceiveExperience, experienceToGain);
				
				attacker.OnKill(attacker, defender);
				
				// notify the dying actor that we killed him
				defender.OnDeath(defender, attacker);
			}
		}
	}
}
