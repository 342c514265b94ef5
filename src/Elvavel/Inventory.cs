/*
 * Holds an Actor's carried items and five equipment slots. Adding an item hands it to the owner
 * and deactivates it. Equipping moves an item out of the carried list into its slot and returns
 * any previous occupant to the list; unequipping moves it back. Within this class, combat events
 * and stat totals go only to occupied slots, never to the carried list. AddItem and Deserialize
 * dereference owner, so SetOwner has to run first. Serialize and Deserialize write and read one
 * '='-separated line: five slot names or 0, a count, then the carried item names.
 */
using System;
using System.Collections.Generic;

namespace Elvavel
{
    [Serializable]
    public class Inventory : CombatEvents
    {
        /// <summary>
        /// Carried, unequipped items only. Equip takes an item out of this list and UnEquip appends
        /// one, so indices used by DropItem, Equip and Use shift after either call.
        /// </summary>
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Equipped items, one per slot, or null when the slot is empty; only these receive
        /// forwarded combat events and count toward GetTotalStatistics.
        /// </summary>
        public Item head;
        public Item torso;
        public Item legs;
        public Item mainHand;
        public Item offHand;

        /// <summary>
        /// Set through SetOwner; AddItem and Deserialize dereference it, so it must be assigned
        /// before they run.
        /// </summary>
        Actor owner;

        #region ACCESSORS
        public void SetOwner(Actor owner)
        {
            this.owner = owner;
        }
        #endregion

        #region INVENTORY_MODIFICATION_METHODS
        /// <summary>
        /// Item.SetOwner also reparents the item under the actor, and deactivating the GameObject
        /// keeps a carried item out of the world. The owner's map object script is then notified
        /// through OnItemAdded.
        /// </summary>
        public void AddItem(Item item)
        {
            items.Add(item);
            item.SetOwner(owner);
            item.gameObject.SetActive(false);

            owner.GetMapObject().scriptObject.CallScript("OnItemAdded", item);
        }
        public void DropItem(int index)
        {
            // Valid indices run from 0 to items.Count - 1, so in an empty inventory every index
            // throws.
            if (index < 0 || index >= items.Count)
                throw new Exception("Attempted to an access an item in the inventory which is out of bounds.");

            DropItem(items[index]);
        }
        /// <summary>
        /// Only carried items can be dropped; an equipped item is not in items, so this throws
        /// until UnEquip returns it to the list.
        /// </summary>
        public void DropItem(Item item)
        {
            if (!items.Contains(item))
                throw new Exception("Attempted to drop an item that isn't on your inventory");

            items.Remove(item);
            // The drop tile comes from the item's own owner's position, truncated toward zero; for
            // example, (3.7, -1.2) becomes (3, -1).
            Framework.DropItemToGround(item, (int)item.GetOwner().transform.position.x, (int)item.GetOwner().transform.position.y);
        }
        /// <summary>
        /// The index refers to the carried list, not to a slot.
        /// </summary>
        public void Equip(int index)
        {
            if (index < 0 || index >= items.Count)
                throw new Exception("Attempted to an access an item in the inventory which is out of bounds.");

            Equip(items[index]);
        }
        public void Equip(Item item)
        {
            if (!items.Contains(item))
                throw new Exception("Attempted to equip an item which is not in the Actor's inventory.");
            
            // Only the five body and hand slots pass this check, so the switch below covers every
            // value that can reach it.
            if (item.equipmentSlot == Item.EquipmentSlot.NonEquipable || item.equipmentSlot == Item.EquipmentSlot.Consumable)
                throw new Exception("Attempted to equip an item that isn't equipable.");

            // The item is removed first and the previous occupant is appended afterwards, so
            // neither item ends up both in the list and in a slot. For example, equipping a second
            // sword puts the first one back in items.
            items.Remove(item);
            // OnEquip runs before the old occupant is unequipped and the slot is assigned. It also
            // fires for items equipped during Deserialize.
            item.OnEquip();

            switch (item.equipmentSlot)
            {
                case Item.EquipmentSlot.Head:
                    if (head != null)
                        UnEquip(Item.EquipmentSlot.Head);

                    head = item;
                    break;

                case Item.EquipmentSlot.Torso:
                    if (torso != null)
                        UnEquip(Item.EquipmentSlot.Torso);

                    torso = item;
                    break;

                case Item.EquipmentSlot.Legs:
                    if (legs != null)
                        UnEquip(Item.EquipmentSlot.Legs);

                    legs = item;
                    break;

                case Item.EquipmentSlot.MainHand:
                    if (mainHand != null)
                        UnEquip(Item.EquipmentSlot.MainHand);

                    mainHand = item;
                    break;

                case Item.EquipmentSlot.Offhand:
                    if (offHand != null)
                        UnEquip(Item.EquipmentSlot.Offhand);

                    offHand = item;
                    break;
            }
        }
        /// <summary>
        /// Appends the slot's item to the end of the carried list and clears the slot without
        /// calling any item hook; an empty slot throws. NonEquipable and Consumable match no case
        /// and do nothing.
        /// </summary>
        public void UnEquip(Item.EquipmentSlot equipmentSlot)
        {
            switch (equipmentSlot)
            {
                case Item.EquipmentSlot.Head:
                    if (head == null)
                        throw new Exception("Attempted to unequip from a slot which has nothing equipped.");
                    items.Add(head);
                    head = null;
                    break;

                case Item.EquipmentSlot.Torso:
                    if (torso == null)
                        throw new Exception("Attempted to unequip from a slot which has nothing equipped.");
                    items.Add(torso);
                    torso = null;
                    break;

                case Item.EquipmentSlot.Legs:
                    if (legs == null)
                        throw new Exception("Attempted to unequip from a slot which has nothing equipped.");
                    items.Add(legs);
                    legs = null;
                    break;

                case Item.EquipmentSlot.MainHand:
                    if (mainHand == null)
                        throw new Exception("Attempted to unequip from a slot which has nothing equipped.");
                    items.Add(mainHand);
                    mainHand = null;
                    break;

                case Item.EquipmentSlot.Offhand:
                    if (offHand == null)
                        throw new Exception("Attempted to unequip from a slot which has nothing equipped.");
                    items.Add(offHand);
                    offHand = null;
                    break;
            }
        }
        public void Use(int index)
        {
            if (index < 0 || index >= items.Count)
                throw new Exception("Attempted to an access an item in the inventory which is out of bounds.");

            Use(items[index]);
        }
        public int GetItemCount()
        {
            return items.Count;
        }
        /// <summary>
        /// Only carried items can be used, and an item whose usageCount is 0 or less throws before
        /// OnUse runs.
        /// </summary>
        public void Use(Item item)
        {
            if (!items.Contains(item))
                throw new Exception("Attempted to use item that does exist in the inventory.");

            if (item.usageCount <= 0)
                throw new Exception("Attempted to use an item which has already expired.");

            // Item.OnUse subtracts one from usageCount. For example, an item at 1 drops to 0 here,
            // so it is removed from items and its map object destroyed, while an item at 3 stays
            // with 2 uses left.
            item.OnUse();
            if (item.usageCount <= 0)
            {
                items.Remove(item);
                Framework.DestroyMapObject(item.GetMapObject(), null);
            }
        }
        #endregion

        #region FORWARDED_METHODS
        /// <summary>
        /// Adds only the equipped slots into a fresh Statistics; carried items contribute nothing,
        /// and with every slot empty the result is an untouched new Statistics.
        /// </summary>
        public Statistics GetTotalStatistics()
        {
            Statistics statisticsToReturn = new Statistics();

            if (head != null)
                statisticsToReturn.Add(head.GetTotalStatistics());
            if (torso != null)
                statisticsToReturn.Add(torso.GetTotalStatistics());
            if (legs != null)
                statisticsToReturn.Add(legs.GetTotalStatistics());
            if (mainHand != null)
                statisticsToReturn.Add(mainHand.GetTotalStatistics());
            if (offHand != null)
                statisticsToReturn.Add(offHand.GetTotalStatistics());

            return statisticsToReturn;
        }
        /// <summary>
        /// This forwarder and each one below call the same hook on every occupied slot in the fixed
        /// order head, torso, legs, main hand, off hand, skipping empty slots.
        /// </summary>
        public void OnDeath(Actor deadActor, Actor killingActor)
        {
            if (head != null)
                head.OnDeath(deadActor, killingActor);
            if (torso != null)
                torso.OnDeath(deadActor, killingActor);
            if (legs != null)
                legs.OnDeath(deadActor, killingActor);
            if (mainHand != null)
                mainHand.OnDeath(deadActor, killingActor);
            if (offHand != null)
                offHand.OnDeath(deadActor, killingActor);
        }
        public void OnKill(Actor killingActor, Actor deadActor)
        {
            if (head != null)
                head.OnKill(killingActor, deadActor);
            if (torso != null)
                torso.OnKill(killingActor, deadActor);
            if (legs != null)
                legs.OnKill(killingActor, deadActor);
            if (mainHand != null)
                mainHand.OnKill(killingActor, deadActor);
            if (offHand != null)
                offHand.OnKill(killingActor, deadActor);
        }
        public void OnLevelUp(Actor actor)
        {
            if (head != null)
                head.OnLevelUp(actor);
            if (torso != null)
                torso.OnLevelUp(actor);
            if (legs != null)
                legs.OnLevelUp(actor);
            if (mainHand != null)
                mainHand.OnLevelUp(actor);
            if (offHand != null)
                offHand.OnLevelUp(actor);
        }
        public void OnCritical(Actor attackingActor, Actor defendingActor)
        {
            if (head != null)
                head.OnCritical(attackingActor, defendingActor);
            if (torso != null)
                torso.OnCritical(attackingActor, defendingActor);
            if (legs != null)
                legs.OnCritical(attackingActor, defendingActor);
            if (mainHand != null)
                mainHand.OnCritical(attackingActor, defendingActor);
            if (offHand != null)
                offHand.OnCritical(attackingActor, defendingActor);
        }
        public void OnEvade(Actor evadingActor, Actor evadedActor)
        {
            if (head != null)
                head.OnEvade(evadingActor, evadedActor);
            if (torso != null)
                torso.OnEvade(evadingActor, evadedActor);
            if (legs != null)
                legs.OnEvade(evadingActor, evadedActor);
            if (mainHand != null)
                mainHand.OnEvade(evadingActor, evadedActor);
            if (offHand != null)
                offHand.OnEvade(evadingActor, evadedActor);
        }
        public void OnDamageGiven(Actor actorThatGaveDamage, Actor actorThatTookDamage, float damageAmount)
        {
            if (head != null)
                head.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
            if (torso != null)
                torso.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
            if (legs != null)
                legs.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
            if (mainHand != null)
                mainHand.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
            if (offHand != null)
                offHand.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
        }
        public void OnDamageTaken(Actor actorThatTookDamage, Actor actorThatGaveDamage, float damageAmount)
        {
            if (head != null)
                head.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
            if (torso != null)
                torso.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
            if (legs != null)
                legs.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
            if (mainHand != null)
                mainHand.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
            if (offHand != null)
                offHand.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
        }
        /// <summary>
        /// experienceToGain passes by ref through the slots in that order, so each item sees and
        /// can change the amount left by the ones before it. For example, if a helmet doubled 10 to
        /// 20 and a sword then added 5, the actor would gain 25.
        /// </summary>
        public void OnExperienceToGain(Actor actor, ref float experienceToGain)
        {
            if (head != null)
                head.OnExperienceToGain(actor, ref experienceToGain);
            if (torso != null)
                torso.OnExperienceToGain(actor, ref experienceToGain);
            if (legs != null)
                legs.OnExperienceToGain(actor, ref experienceToGain);
            if (mainHand != null)
                mainHand.OnExperienceToGain(actor, ref experienceToGain);
            if (offHand != null)
                offHand.OnExperienceToGain(actor, ref experienceToGain);
        }
        public void OnExperienceGained(Actor actor, float experienceGained)
        {
            if (head != null)
                head.OnExperienceGained(actor, experienceGained);
            if (torso != null)
                torso.OnExperienceGained(actor, experienceGained);
            if (legs != null)
                legs.OnExperienceGained(actor, experienceGained);
            if (mainHand != null)
                mainHand.OnExperienceGained(actor, experienceGained);
            if (offHand != null)
                offHand.OnExperienceGained(actor, experienceGained);
        }
        #endregion

        #region SERIALIZATION
        /// <summary>
        /// Writes each slot as '= ' followed by the GameObject name, or 0 when empty, then ' ='
        /// with the carried count, then ' =' before each carried name, ending in ' | '. For
        /// example, a head item named Helm and one carried Sword give '= Helm= 0= 0= 0= 0 =1 =Sword
        /// | '.
        /// </summary>
        public string Serialize(Framework.LoadStyle loadStyle)
        {
            string toReturn = string.Empty;

            if (head == null)
                toReturn += "= 0";
            else
                toReturn += "= " + head.name;
            
            if (torso == null)
                toReturn += "= 0";
            else
                toReturn += "= " + torso.name;

            if (legs == null)
                toReturn += "= 0";
            else
                toReturn += "= " + legs.name;

            if (mainHand == null)
                toReturn += "= 0";
            else
                toReturn += "= " + mainHand.name;
            
            if (offHand == null)
                toReturn += "= 0";
            else
                toReturn += "= " + offHand.name;

            toReturn += " =" + items.Count;

            // Carried names are written in list order, and Deserialize reads them back in that
            // order.
            for (int i = 0; i < items.Count; i++)
                toReturn += " =" + items[i].name;

            toReturn += " | ";
            return toReturn;
        }
        public void Deserialize(Framework.LoadStyle loadStyle, string fileLine, Map mapBeingLoaded)
        {
            // Splitting at '=' puts whatever precedes the first '=' at index 0, so slots are read
            // from indices 1 to 5, the count from 6 and carried names from 7 on. Trim strips the
            // spaces Serialize writes around each value.
            string[] data = fileLine.Split('=');
            for (int i = 0; i < data.Length; i++)
                data[i] = data[i].Trim();

            //loading head -> offhand
            for (int i = 1; i <= 5; i++)
            {
                if (data[i] != "0")
                {
                    // Each slot item is created at (0, 0) on the map being loaded and picked up
                    // before Equip, because Equip throws for any item not already in items.
                    Item item = Framework.CreateMapObject<Item>(MapObject.ObjectType.Item, data[i], 0, 0, mapBeingLoaded);
                    Framework.PickUpItem(owner, item, mapBeingLoaded);
                    Equip(item);
                }
            }

            //loading in items
            int itemCount = int.Parse(data[6]);
            // Carried names are read from data[7] through data[6 + itemCount].
            for (int i = 0; i < itemCount; i++)
            {
                Item item = Framework.CreateMapObject<Item>(MapObject.ObjectType.Item, data[i + 7], 0, 0, mapBeingLoaded);
                Framework.PickUpItem(owner, item, mapBeingLoaded);
            }
        }
        #endregion
    }
}
