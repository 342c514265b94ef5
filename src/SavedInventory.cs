/*
 * Holds the equipment save data: a list of owned items, each with a numeric id, and four party
 * slots that map the weapon and two ring keys to item ids, where -1 means empty. The insert
 * methods increment currentId before they build an item, so the first item after FirstInit or
 * ToTheNextUniverse gets id 0. Equip and the reset methods keep each item's isEquiped flag in step
 * with the slot maps. Every method that changes data, apart from FirstInit and ToTheNextUniverse,
 * ends by calling GameDataManager.Instance.SaveInventory. AutoEquip fills the rings first and then
 * the weapon, preferring legendary items, then enchanted ones, then plain ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SavedInventory
{
   /// <summary>
   /// Holds one stat bonus as a string key and a string value.
   /// </summary>
   public class SavedStatBonus
   {
      public string key;
      public string value;

      public SavedStatBonus(string key, string value)
      {
         this.key = key;
         this.value = value;
      }
   }
   
   /// <summary>
   /// Holds the data for one owned item. The id is what party slots store, and isEquiped is true
   /// while some slot holds that id.
   /// </summary>
   public class SavedEquipment
   {
      public int id;
      public string equipmentName;
      public string equipmentKey;
      public string equipmentType;
      public string equipmentSubType;
      public int equipmentRank;

      public bool isEquiped;

      public List<SavedStatBonus> enchantedStatBonuses;
      public List<SavedStatBonus> legendaryStatBonuses;

      /// <summary>
      /// Leaves every field at its default, so both bonus lists are null. Later code reads their
      /// Count, so the lists must be set before such an item reaches those methods.
      /// </summary>
      public SavedEquipment()
      {
         
      }
      
      /// <summary>
      /// Sets no id or rank, so both stay 0, and it starts with empty bonus lists.
      /// </summary>
      public SavedEquipment(string key, string type, string subType)
      {
         equipmentKey = key;
         equipmentType = type;
         equipmentSubType = subType;
         isEquiped = false;
         enchantedStatBonuses = new List<SavedStatBonus>();
         legendaryStatBonuses = new List<SavedStatBonus>();
      }
      
      /// <summary>
      /// The insert methods use this constructor with an id they have just incremented.
      /// </summary>
      public SavedEquipment(int id, int rank, string key, string type, string subType)
      {
         this.id = id;
         equipmentRank = rank;
         equipmentKey = key;
         equipmentType = type;
         equipmentSubType = subType;
         isEquiped = false;
         enchantedStatBonuses = new List<SavedStatBonus>();
         legendaryStatBonuses = new List<SavedStatBonus>();
      }
   }

   public class PartyMemberEquipment
   {
      /// <summary>
      /// Maps each equipment type key to an item id. The constructor seeds the weapon and both ring
      /// keys with -1, and Equip only works with keys that are present here.
      /// </summary>
      public Dictionary<string, int> equipments;

      public PartyMemberEquipment()
      {
         equipments = new Dictionary<string, int>()
         {
            {GameContants.EquipmentType.Weapon.Value, -1},
            {GameContants.EquipmentType.RingFirst.Value, -1},
            {GameContants.EquipmentType.RingSecond.Value, -1}
         };
      }
   }

   public List<SavedEquipment> inventory;
   public List<PartyMemberEquipment> partyMemberEquipments;
   /// <summary>
   /// This is the last id handed out. Inserts increment it first, so the value -1 makes the next
   /// item get id 0.
   /// </summary>
   public int currentId;
   
   /// <summary>
   /// Starts a fresh save with an empty inventory, four empty party slots and the id counter reset.
   /// It does not save.
   /// </summary>
   public void FirstInit()
   {
      currentId = -1;
      var starterEquipments = new List<SavedEquipment>()
      {
         new SavedEquipment("sword_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Sword.Value),
         new SavedEquipment("dagger_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Dagger.Value),
         new SavedEquipment("staff_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Staff.Value),
         new SavedEquipment("bow_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Bow.Value),
         new SavedEquipment("axe_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Axe.Value),
         new SavedEquipment("mace_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Mace.Value),
         new SavedEquipment("spear_nm_20", GameContants.EquipmentType.Weapon.Value, GameContants.EquipmentSubType.Spear.Value),
      };

      inventory = new List<SavedEquipment>();

      partyMemberEquipments = new List<PartyMemberEquipment>()
      {
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment()
      };
   }

   public void ToTheNextUniverse()
   {
      partyMemberEquipments = new List<PartyMemberEquipment>()
      {
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment()
      };

      // The copy lets the loop walk the old items while inventory is rebuilt from scratch.
      var initialSavedInventory = new List<SavedEquipment>(inventory);
      inventory = new List<SavedEquipment>();

      currentId = -1;

      // Only items with at least one legendary bonus carry over; the rest are dropped. The method
      // does not save on its own.
      foreach (var savedEquipment in initialSavedInventory) {
         if (savedEquipment.legendaryStatBonuses.Count > 0)
         {
            currentId++;
            // Kept items are renumbered in order; three survivors become ids 0, 1 and 2. No hero
            // wears them any more, so they are free to equip again.
            savedEquipment.id = currentId;
            savedEquipment.isEquiped = false;
            inventory.Add(savedEquipment);
         }
      }
   }

   /// <summary>
   /// Frees the items worn in one party slot, removes that slot, shifts the later slots down and
   /// pads the list back to four with empty slots. For example, resetting slot 1 of [A, B, C, D]
   /// gives [A, C, D, empty].
   /// </summary>
   public void ResetPartyMemberEquipment(int slotIndex)
   {
      foreach (var equipment in partyMemberEquipments[slotIndex].equipments)
      {
         if (equipment.Value != -1)
         {
            GetEquipment(equipment.Value).isEquiped = false;
         }
      }

      // The null marks the slot so that the next loop skips it.
      partyMemberEquipments[slotIndex] = null;
      var resetEquipment = new List<PartyMemberEquipment>();
      
      foreach (var partyMemberEquipment in partyMemberEquipments)
      {
         if (partyMemberEquipment != null)
         {
            resetEquipment.Add(partyMemberEquipment);
         }
      }

      // The list is rebuilt at four empty slots, and the survivors are then copied over its front.
      partyMemberEquipments = new List<PartyMemberEquipment>()
      {
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment()
      };

      for (var i = 0; i != partyMemberEquipments.Count; i++)
      {
         if (i < resetEquipment.Count)
         {
            partyMemberEquipments[i] = resetEquipment[i];
         }
      }
      
      GameDataManager.Instance.SaveInventory();
   }
   
   /// <summary>
   /// Unequips every item and replaces all four slots with empty ones.
   /// </summary>
   public void ResetPartyMemberEquipment()
   {
      for (var i = 0; i != inventory.Count; i++)
      {
         inventory[i].isEquiped = false;
      }

      partyMemberEquipments = new List<PartyMemberEquipment>()
      {
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment(),
         new PartyMemberEquipment()
      };
      
      GameDataManager.Instance.SaveInventory();
   }
   
   public void RemoveEquipment(SavedEquipment savedEquipment)
   {
      // The item is removed by reference, so only that exact object leaves the list.
      inventory.Remove(savedEquipment);
      GameDataManager.Instance.SaveInventory();
   }
   
   /// <summary>
   /// Adds a plain item with a new id and no bonuses.
   /// </summary>
   public void InsertToInventory(string key, int rank, string equipmentType, string equipmentSubType)
   {
      currentId++;
      inventory.Add(new SavedEquipment(currentId, rank, key, equipmentType, equipmentSubType));
      GameDataManager.Instance.SaveInventory();
   }
   
   public void InsertToInventory(Equipment equipment)
   {
      currentId++;
      inventory.Add(new SavedEquipment(currentId, equipment.equipmentRank, equipment.equipmentKey, equipment.equipmentType, equipment.equipmentSubType));
      GameDataManager.Instance.SaveInventory();
   }
   
   /// <summary>
   /// The rank argument serves as a list index here, so rank 2 takes equipments[2]. The item's own
   /// rank comes from the chosen entry. Enchanted bonuses are rolled, and the name is drawn by
   /// sub-type and by how many bonuses were rolled.
   /// </summary>
   public SavedEquipment InsertToInventoryFromMysteriousChest(List<Equipment> equipments, int rank)
   {
      var randomEquipment = equipments[rank];

      currentId++;
      var equipment = new SavedEquipment(currentId, randomEquipment.equipmentRank, randomEquipment.equipmentKey, randomEquipment.equipmentType, randomEquipment.equipmentSubType);
      equipment = EquipmentBonusGenerator.GenerateEnchantedBonus(equipment);
      equipment.equipmentName = GameDataManager.Instance.equipmentDatabase.GetEquipmentNameGenerator().GetRandomEnchantedName(equipment.equipmentSubType, equipment.enchantedStatBonuses.Count);
      inventory.Add(equipment);
      
      GameDataManager.Instance.SaveInventory();
      return equipment;
   }
   
   /// <summary>
   /// Picks a ring uniformly at random, because the int overload of Random.Range excludes its upper
   /// bound. Unlike the method above, the rank argument becomes the item's stored rank.
   /// </summary>
   public SavedEquipment InsertRingToInventoryFromMysteriousChest(List<Equipment> equipments, int rank)
   {
      var randomRing = equipments[UnityEngine.Random.Range(0, equipments.Count)];

      currentId++;
      var equipment = new SavedEquipment(currentId, rank, randomRing.equipmentKey, randomRing.equipmentType, randomRing.equipmentSubType);
      equipment = EquipmentBonusGenerator.GenerateEnchantedBonus(equipment);
      equipment.equipmentName = GameDataManager.Instance.equipmentDatabase.GetEquipmentNameGenerator().GetRandomEnchantedName(equipment.equipmentSubType, equipment.enchantedStatBonuses.Count);
      inventory.Add(equipment);
      
      GameDataManager.Instance.SaveInventory();
      return equipment;
   }

   public SavedEquipment InsertToInventoryFromLegendaryChest(List<Equipment> equipments)
   {
      // These are relative weights that add up to 1.55. Tier 0 is picked about 52% of the time
      // and tier 3 about 3%.
      var tierWeights = new Dictionary<int, float>()
      {
         {0, 0.8f},
         {1, 0.5f},
         {2, 0.2f},
         {3, 0.05f},
      };

      var tier = GetRandomLegendaryEquipment(tierWeights);
      Equipment randomEquipment = null;
      
      // Each tier maps to a block of the list, with the upper bound excluded: tier 0 uses indices
      // 0–2, tier 1 uses 3–5, tier 2 uses 6–7 and tier 3 uses 8 to the end. The list therefore
      // needs at least nine entries whenever tier 3 is rolled.
      if (tier == 0)
      {
         randomEquipment = equipments[UnityEngine.Random.Range(0, 3)];
      }
      else if (tier == 1)
      {
         randomEquipment = equipments[UnityEngine.Random.Range(3, 6)];
      }
      else if (tier == 2)
      {
         randomEquipment = equipments[UnityEngine.Random.Range(6, 8)];
      }
      else
      {
         randomEquipment = equipments[UnityEngine.Random.Range(8, equipments.Count)];
      }
      
      currentId++;
      var newEquipment = new SavedEquipment(currentId, randomEquipment.equipmentRank, randomEquipment.equipmentKey, randomEquipment.equipmentType, randomEquipment.equipmentSubType);
      // Legendary bonuses are rolled, and the name comes from the legendary name pool for the
      // sub-type.
      newEquipment = EquipmentBonusGenerator.GenerateLegendaryBonus(newEquipment);
      newEquipment.equipmentName = GameDataManager.Instance.equipmentDatabase.GetEquipmentNameGenerator().GetRandomLegendaryName(newEquipment.equipmentSubType);
      inventory.Add(newEquipment);
      
      GameDataManager.Instance.SaveInventory();
      return newEquipment;
   }

   /// <summary>
   /// Rerolls the legendary bonuses on the given item, gives it a fresh id and adds it to
   /// inventory.
   /// </summary>
   public SavedEquipment RandomNewBonuses(SavedEquipment savedEquipment)
   {
      savedEquipment = EquipmentBonusGenerator.GenerateLegendaryBonus(savedEquipment);
      currentId++;
      savedEquipment.id = currentId;
      inventory.Add(savedEquipment);
      
      GameDataManager.Instance.SaveInventory();
      return savedEquipment;
   }
   
   /// <summary>
   /// Does a weighted roulette pick: it scales a random value by the sum of the weights and then
   /// subtracts each weight until the remainder falls below one. With the chest weights (sum 1.55),
   /// a roll of 1.0 is not below 0.8, which leaves 0.2; that is below 0.5, so tier 1 is chosen.
   /// </summary>
   private int GetRandomLegendaryEquipment(Dictionary<int, float> probs)
   {
      var totalSum = 0f;

      foreach (var pair in probs)
      {
         totalSum += pair.Value;
      }

      // Random.value can be exactly 1, which makes rd equal the total. The loop then finds no
      // match, and the fallback below decides.
      var rd = UnityEngine.Random.value * totalSum;

      foreach (var pair in probs)
      {
         if (rd < pair.Value)
         {
            return pair.Key;
         }

         rd -= pair.Value;
      }

      // This relies on the dictionary keeping insertion order, which Dictionary does not
      // guarantee.
      return probs.Keys.Last();
   }
   
   /// <summary>
   /// This looks up by position in the list, not by item id.
   /// </summary>
   public SavedEquipment GetItem(int slotIndex)
   {
      return inventory[slotIndex];
   }
   
   /// <summary>
   /// Clears one slot entry and the item's equipped flag, but leaves the item in inventory.
   /// </summary>
   public void RemoveEquipment(int partySlotIndex, string equipmentType, SavedEquipment savedEquipment)
   { 
      partyMemberEquipments[partySlotIndex].equipments[equipmentType] = -1;
      savedEquipment.isEquiped = false;
      
      GameDataManager.Instance.SaveInventory();
   }
   
   /// <summary>
   /// Frees whatever item the slot held, then stores the new item's id. The dictionary indexer
   /// throws if equipmentType is not one of the three seeded keys.
   /// </summary>
   public void Equip(int partySlotIndex, string equipmentType, SavedEquipment savedEquipment)
   {
      var prevEquipment = partyMemberEquipments[partySlotIndex].equipments[equipmentType];

      if (prevEquipment != -1)
      {
         // The previous id must still be in inventory. Otherwise GetEquipment returns null and
         // this line throws.
         GetEquipment(prevEquipment).isEquiped = false;
      }
      
      partyMemberEquipments[partySlotIndex].equipments[equipmentType] = savedEquipment.id;
      savedEquipment.isEquiped = true;
      
      GameDataManager.Instance.SaveInventory();
   } 

   public PartyMemberEquipment GetPartyMemberEquipment(int index)
   {
      return partyMemberEquipments[index];
   }

   /// <summary>
   /// Does a linear search by id and returns null when no item matches.
   /// </summary>
   public SavedEquipment GetEquipment(int id)
   {
      return inventory.Find(x => x.id == id);
   }
   
   public List<SavedEquipment> GetEquipmentListBySubType(string subType)
   {
      Debug.Log("GetEquipmentListBySubType: " + subType);
      // Equipped items are left out, so auto-equip never takes an item that is already worn.
      return inventory.FindAll(x => x.equipmentSubType.Equals(subType) && !x.isEquiped);
   }
   
   /// <summary>
   /// Rings go first, then the weapon. Each chosen item goes through Equip, so it is saved and
   /// marked as worn.
   /// </summary>
   public void AutoEquip(int partySlotIndex, string heroClass)
   { 
      AutoEquipRing(partySlotIndex);
      AutoEquipWeapon(partySlotIndex, heroClass);
   }
   
   private void AutoEquipRing(int partySlotIndex)
   {
      var rings = GetEquipmentListBySubType(GameContants.EquipmentSubType.Ring.Value);
      // Takes up to two rings, those with the most legendary bonuses first, with ties broken by
      // the number of enchanted bonuses.
      var legendaryRings = rings.Where(x => x.legendaryStatBonuses.Count > 0 && !x.isEquiped).OrderByDescending(x => x.legendaryStatBonuses.Count).ThenByDescending(x => x.enchantedStatBonuses.Count).Take(2).ToList();
      
      AutoEquipRing(partySlotIndex, legendaryRings);
      
      if (AreRingsFullyEquiped(partySlotIndex))
      {
         return;
      }
      
      // Rings equipped in the step above now have isEquiped set to true, so this filter skips them
      // even though rings was built beforehand.
      var randomRings = rings.FindAll(x => x.enchantedStatBonuses.Count > 0 && x.legendaryStatBonuses.Count == 0 && !x.isEquiped)
         .OrderByDescending(x => x.enchantedStatBonuses.Count)
         .Take(2).ToList();
      
      AutoEquipRing(partySlotIndex, randomRings);
      
      if (AreRingsFullyEquiped(partySlotIndex))
      {
         return;
      }
      
      var weaponRings = rings.FindAll(x => x.enchantedStatBonuses.Count == 0 && x.legendaryStatBonuses.Count == 0 && !x.isEquiped)
         .OrderBy(a => Guid.NewGuid()).ToList();
         
      AutoEquipRing(partySlotIndex, weaponRings);
   }
   
   /// <summary>
   /// Puts rings[0] in the first ring slot if it is empty, otherwise in the second. When two rings
   /// are given and a slot is still free, rings[1] goes in the second slot. If both slots already
   /// hold rings, rings[0] replaces the second one.
   /// </summary>
   private void AutoEquipRing(int partySlotIndex, List<SavedEquipment> rings)
   {
      if (rings.Count > 0)
      {
         var first = partyMemberEquipments[partySlotIndex].equipments[GameContants.EquipmentType.RingFirst.Value];

         if (first == -1) 
         {
            Equip(partySlotIndex, GameContants.EquipmentType.RingFirst.Value, rings[0]);
         }
         else
         {
            Equip(partySlotIndex, GameContants.EquipmentType.RingSecond.Value, rings[0]);
         }
         
         if (AreRingsFullyEquiped(partySlotIndex))
         {
            return;
         }
         
         if (rings.Count >= 2) 
         {
            Equip(partySlotIndex, GameContants.EquipmentType.RingSecond.Value, rings[1]);   
         }
      }
   }

   /// <summary>
   /// The ring slots count as full only when neither ring entry is -1.
   /// </summary>
   private bool AreRingsFullyEquiped(int partySlotIndex)
   {
      var first = partyMemberEquipments[partySlotIndex].equipments[GameContants.EquipmentType.RingFirst.Value];
      var second = partyMemberEquipments[partySlotIndex].equipments[GameContants.EquipmentType.RingSecond.Value];

      return first != -1 && second != -1;
   }
   
   /// <summary>
   /// Equips one weapon of the sub-type for the hero's class, replacing any current weapon through
   /// Equip. It tries the best legendary weapon first (by rank, then legendary count, then
   /// enchanted count), then the best enchanted-only weapon, then the highest-ranked plain weapon.
   /// If none exists, the slot is left as it was.
   /// </summary>
   private void AutoEquipWeapon(int partySlotIndex, string heroClass)
   {
      var weaponEquipmentType = GameContants.GetEquipmentTypeForHero(heroClass);
      var weapons = GetEquipmentListBySubType(weaponEquipmentType);
      var legendaryWeapons = weapons.Where(x => x.legendaryStatBonuses.Count > 0 && !x.isEquiped).OrderByDescending(x => x.equipmentRank).ThenByDescending(x => x.legendaryStatBonuses.Count).ThenByDescending(x => x.enchantedStatBonuses.Count).Take(1).ToList();

      if (legendaryWeapons.Count > 0)
      {
         Equip(partySlotIndex, GameContants.EquipmentType.Weapon.Value, legendaryWeapons[0]);   
         return;
      } 
      
      var randomWeapons = weapons.FindAll(x => x.enchantedStatBonuses.Count > 0 && x.legendaryStatBonuses.Count == 0 && !x.isEquiped)
         .OrderByDescending(x => x.equipmentRank)
         .ThenByDescending(x => x.enchantedStatBonuses.Count)
         .Take(1).ToList();

      if (randomWeapons.Count > 0)
      {
         Equip(partySlotIndex, GameContants.EquipmentType.Weapon.Value, randomWeapons[0]);   
         return;
      }
      
      var weaponsWithoutBonus = weapons.FindAll(x => x.enchantedStatBonuses.Count == 0 && x.legendaryStatBonuses.Count == 0 && !x.isEquiped)
         .OrderByDescending(x => x.equipmentRank)
         .Take(1).ToList();

      if (weaponsWithoutBonus.Count > 0)
      {
         Equip(partySlotIndex, GameContants.EquipmentType.Weapon.Value, weaponsWithoutBonus[0]);   
      }
   }
}
