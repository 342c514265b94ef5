/*
 * Base component for every item, holding its equip slot, pick-up behaviour, remaining uses, stat
 * bonuses and owning Actor. Subclasses override OnUse, OnEquip and the combat hooks, and Inventory
 * forwards combat events to equipped items through those hooks. SetOwner also reparents the item
 * under the owner's transform.
 */
using UnityEngine;

namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/Item")]
    [RequireComponent(typeof(MapObject))]
    public abstract class Item : MonoBehaviour, CombatEvents
    {
        #region SUB_TYPES
        public enum BehaviourOnPickUp
        {
            Normal,
            Use,
            Equip
        }
        public enum EquipmentSlot
        {
            NonEquipable,
            Consumable,
            Head,
            Torso,
            Legs,
            MainHand,
            Offhand
        }
        #endregion

        public string Name;

        public BehaviourOnPickUp behaviourOnPickUp;
        public EquipmentSlot equipmentSlot;

        /// <summary>
        /// Inventory.Use refuses an item at 0 or below and destroys it once OnUse brings the count
        /// to 0 or below, so with the default of 0 an item cannot be used.
        /// </summary>
        [Tooltip("How many times you are allowed to use this item")]
        public int usageCount = 0;

        public Statistics statistics;

        protected Actor owner;

        // Caching
        MapObject mapObjectRef;

        #region ACCESSORS
        public Actor GetOwner()
        {
            return owner;
        }
        public void SetOwner(Actor owner)
        {
            this.owner = owner;

            // A null owner clears the reference but leaves the item's parent unchanged.
            if (this.owner != null)
                transform.SetParent(owner.transform);
        }
        public MapObject GetMapObject()
        {
            // Looked up once on first call and cached for later calls.
            if (mapObjectRef == null)
                mapObjectRef = GetComponent<MapObject>();
            
            return mapObjectRef;
        }
        #endregion

        public virtual void OnUse()
        {
            // Overrides call this base so the count drops and Inventory.Use can remove the spent
            // item; without it the item never runs out.
            usageCount--;
        }
        public virtual void OnEquip() { }

        #region FORWARDED_METHODS
        public Statistics GetTotalStatistics()
        {
            // Returns a separate Statistics filled by Set, so callers such as
            // Inventory.GetTotalStatistics add into that object rather than into this.statistics.
            Statistics statistics = new Elvavel.Statistics();
            statistics.Set(this.statistics);
            return statistics;
        }
        public virtual void OnDeath(Actor deadActor, Actor killingActor) { }
        public virtual void OnKill(Actor killingActor, Actor deadActor) { }
        public virtual void OnLevelUp(Actor actor) { }
        public virtual void OnCritical(Actor attackingActor, Actor defendingActor) { }
        public virtual void OnEvade(Actor evadingActor, Actor evadedActor) { }
        public virtual void OnDamageGiven(Actor actorThatGaveDamage, Actor actorThatTookDamage, float damageAmount) { }
        public virtual void OnDamageTaken(Actor actorThatTookDamage, Actor actorThatGaveDamage, float damageAmount) { }
        public virtual void OnExperienceToGain(Actor actor, ref float experienceToGain) { }
        public virtual void OnExperienceGained(Actor actor, float experienceGained) { }
        #endregion
    }
}
