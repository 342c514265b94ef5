using UnityEngine;
using Elvavel;

namespace Elvavel
{
    //define our class as an interface
    public interface CombatEvents

    //define our methods/methods and their respective variables as a list
    {
        /// <summary>
        /// Paired events swap parameter order; the first actor is the one the event is named for.
        /// </summary>
        void OnDeath(Actor deadActor, Actor killingActor); //variables of OnDeath
        void OnKill(Actor killingActor, Actor deadActor); //variables of OnKill
        void OnLevelUp(Actor actor); //variables of OnLevelUp
        void OnCritical(Actor attackingActor, Actor defendingActor); //variables of OnCritical
        void OnEvade(Actor evadingActor, Actor evadedActor); //variables of OnEvade
        void OnDamageGiven(Actor actorThatGaveDamage, Actor actorThatTookDamage, float damageAmount); //variables of OnDamageGiven
        void OnDamageTaken(Actor actorThatTookDamage, Actor actorThatGaveDamage, float damageAmount); //variables of OnDamageTaken
        /// <summary>
        /// The amount is passed by ref, so an implementer can change the experience value the
        /// caller holds.
        /// </summary>
        void OnExperienceToGain(Actor actor, ref float experienceToGain); //variables of OnExperienceToGain
        void OnExperienceGained(Actor actor, float experienceGained); //variables of OnExperienceGained
    }
}
