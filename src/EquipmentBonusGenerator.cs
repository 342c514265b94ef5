/*
 * Rolls random stat bonuses onto a saved piece of equipment. Each public generator looks up the
 * item's stat prototype and drops the attack-damage key when that prototype has no attack. It then
 * draws a bonus count from a weighted table with GetTotalBonus, picks that many keys at random
 * with replacement, and hands each key to DecideGenerateBonus. That method dispatches to one Add
 * method per key, which rolls a value and appends it through ApplyStat to the enchanted or
 * legendary list. SortStat runs last, so both lists come out in the order given by
 * GameContants.GetBonusStatIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class EquipmentBonusGenerator {
    /// <summary>
    /// Appends to whatever enchanted bonuses the item already carries, since neither list is
    /// cleared here. It adds 2 to 4 new entries, fewer only when a drawn key matches no branch in
    /// DecideGenerateBonus.
    /// </summary>
    public static SavedInventory.SavedEquipment GenerateEnchantedBonus(SavedInventory.SavedEquipment equipment){
        List<string> bonusKeys = GameContants.GetEquipmentBonuses();
        // Read here only to test whether the item has attack; DecideGenerateBonus fetches its own
        // prototype for each roll.
        Equipment prototype = GameDataManager.Instance.equipmentDatabase.GetEquipment(equipment);

        // handle some bonus keys
        if(prototype.GetNormalStats().minAttack.Max <= 0){
            // this means weapon has no attack damage
            bonusKeys.Remove(GameContants.EquipmentBonus.AttackDamage.Value);
        }

        // number of bonuses, weight
        Dictionary<int, float> probs = new Dictionary<int, float>()
        { 
            {2, 0.75f},
            {3, 0.65f}, 
            {4, 0.5f},
        };

        // The weights are relative, not probabilities. They sum to 1.9, so 2 bonuses come up about
        // 39% of the time (0.75/1.9), 3 about 34% and 4 about 26%.
        int totalEnchantedStats = GetTotalEnchantedBonuses(probs);
        for( int i = 0; i != totalEnchantedStats; i++){
            // Keys are drawn with replacement, so the same bonus can be rolled more than once and
            // then appears as two separate entries. Random.Range with int arguments excludes its
            // upper bound, which keeps the index inside the list.
            string randomBonus = bonusKeys[Random.Range(0, bonusKeys.Count)];    
            Debug.Log("randomBonus: " + randomBonus);
            equipment = DecideGenerateBonus(equipment, randomBonus, false);
        }

        // Sorting comes after every roll so that entries added in random order end up in the fixed
        // stat order.
        equipment = SortStat(equipment);

        return equipment;
    }


    /// <summary>
    /// Starts from empty enchanted and legendary lists, so any earlier bonuses are discarded. It
    /// then fills the enchanted list with 3 to 5 rolls and the legendary list with another 3 to 5
    /// rolls that use the higher legendary ranges.
    /// </summary>
    public static SavedInventory.SavedEquipment GenerateLegendaryBonus(SavedInventory.SavedEquipment equipment){
        equipment.enchantedStatBonuses.Clear();
        equipment.legendaryStatBonuses.Clear();

        List<string> bonusKeys = GameContants.GetEquipmentBonuses();
        Equipment prototype = GameDataManager.Instance.equipmentDatabase.GetEquipment(equipment);

        // handle some bonus keys
        if(prototype.GetNormalStats().minAttack.Max <= 0){
            // this means weapon has no attack damage
            bonusKeys.Remove(GameContants.EquipmentBonus.AttackDamage.Value);
        }

        // These weights sum to 1.8, giving 3 bonuses about 39% of the time, 4 about 33% and 5
        // about 28%.
        Dictionary<int, float> probs = new Dictionary<int, float>()
        { 
            {3, 0.7f}, 
            {4, 0.6f},
            {5, 0.5f} 
        };

        int totalEnchantedStats = GetTotalBonus(probs);
        for( int i = 0; i != totalEnchantedStats; i++){
            string randomBonus = bonusKeys[Random.Range(0, bonusKeys.Count)];    
            equipment = DecideGenerateBonus(equipment, randomBonus, false);
        }

        // The key list is fetched again, without attack damage for a weapon with no attack, as
        // above.
        bonusKeys = GameContants.GetEquipmentBonuses();
        if(prototype.GetNormalStats().minAttack.Max <= 0){
            bonusKeys.Remove(GameContants.EquipmentBonus.AttackDamage.Value);
        }
        // The legendary table sums to 1.5 and leans harder toward fewer bonuses: 3 about 47%, 4
        // about 33% and 5 only 20%.
        probs = new Dictionary<int, float>()
        { 
            {3, 0.7f}, 
            {4, 0.5f},
            {5, 0.3f} 
        };

        int totalLegendaryStats = GetTotalBonus(probs);
        for( int i = 0; i != totalLegendaryStats; i++){
            string randomBonus = bonusKeys[Random.Range(0, bonusKeys.Count)];    
            Debug.Log("randomBonus: " + randomBonus);
            // Passing true sends each roll into the legendary list and makes every Add method use
            // its higher range.
            equipment = DecideGenerateBonus(equipment, randomBonus, true);
        }

        equipment = SortStat(equipment);

        return equipment;
    }

    /// <summary>
    /// Picks a key with probability proportional to its weight. It scales a uniform roll to the
    /// total weight, then walks the entries in enumeration order, subtracting each weight until the
    /// roll falls inside one. Example with {2:0.75, 3:0.65, 4:0.5}: the sum is 1.9, and a scaled
    /// roll of 1.0 is not below 0.75, so it becomes 0.25, which is below 0.65 and yields 3.
    /// </summary>
    public static int GetTotalBonus(Dictionary<int, float> probs){
        float sum = 0f;
        foreach (KeyValuePair<int, float> pair in probs){
            sum += pair.Value;
        }

        float rand = Random.value * sum;
        foreach (KeyValuePair<int, float> pair in probs){
            if (rand < pair.Value)
                return pair.Key;

            rand -= pair.Value;
        }

        // Random.value can return exactly 1, which scales to the full sum and passes every test,
        // and float rounding in the subtractions can do the same; the last key catches both cases.
        // An empty table makes Last throw.
        return probs.Keys.Last();
    }

    private static int GetTotalEnchantedBonuses(Dictionary<int, float> probs){
        return GetTotalBonus(probs);
    }

    private static int GetTotalLegendaryBonuses(Dictionary<int, float> probs){
        return GetTotalBonus(probs);
    }

    /// <summary>
    /// Maps a bonus key to its Add method by string comparison and returns the equipment unchanged
    /// for a key with no branch. The prototype is fetched afresh on every call through
    /// EquipmentDatabase.GetEquipment, which builds an instance with MakePrototype and parents it
    /// under the database's inventoryParent.
    /// </summary>
    private static SavedInventory.SavedEquipment DecideGenerateBonus(SavedInventory.SavedEquipment equipment, string randomBonus, bool isLegendary){
        Equipment prototype = GameDataManager.Instance.equipmentDatabase.GetEquipment(equipment);
        if( randomBonus.Equals(GameContants.EquipmentBonus.AttackDamage.Value)){
            return AddDamageBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.CriticalChance.Value)){
            return AddCriticalChanceBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.CriticalDamage.Value)){
            return AddCriticalDamageBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.LifeSteal.Value)){
            return AddLifeStealBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.MaxHealth.Value)){
            return AddMaxHealthBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.HealthRegen.Value)){
            return AddHealthRegenBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.Evasion.Value)){
            return AddEvasionBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.DamageReduction.Value)){
            return AddDamageReductionBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.BonusGold.Value)){
            return AddGoldBonus(prototype, equipment, isLegendary);
        }

        if( randomBonus.Equals(GameContants.EquipmentBonus.GameSpeed.Value)){
            return AddGameSpeed(prototype, equipment, isLegendary);
        }

        return equipment;
    }

    /// <summary>
    /// Only chooses the target list; the caller has already rolled the bonus value.
    /// </summary>
    private static SavedInventory.SavedEquipment ApplyStat(SavedInventory.SavedEquipment equipment, SavedInventory.SavedStatBonus savedStat, bool isLegendary){
        if(isLegendary){
            equipment.legendaryStatBonuses.Add(savedStat);
        } else {
            equipment.enchantedStatBonuses.Add(savedStat);
        }

        return equipment;
    }

    private static SavedInventory.SavedEquipment AddDamageBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){

        // Random.Range(10, 21) gives an integer from 10 to 20, so the ratio runs from 0.10 to
        // 0.20.
        float bonusRatio = (float)Random.Range(10, 21) / 100f;

        if(isLegendary){
            // Legendary adds half again, giving 0.15 to 0.30.
            bonusRatio += (bonusRatio/2f);
        }

        // Both ends are rounded up, so any positive attack gives a bonus of at least 1. Example:
        // minAttack.Max 33 and maxAttack.Max 47 at ratio 0.10 give ceil(3.3)=4 and ceil(4.7)=5,
        // stored as "4~5". At the legendary 0.15 they give ceil(4.95)=5 and ceil(7.05)=8.
        int minAttackDmgBonus = Mathf.CeilToInt( prototype.GetNormalStats().minAttack.Max * bonusRatio );
        int maxAttackDmgBonus = Mathf.CeilToInt( prototype.GetNormalStats().maxAttack.Max * bonusRatio );

        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.AttackDamage.Value, string.Format("{0}~{1}", minAttackDmgBonus, maxAttackDmgBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddCriticalChanceBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Upper bounds are exclusive, so the roll is 2 to 10, or 10 to 20 for legendary.
        int minBonus = isLegendary ? 10 : 2;
        int maxBonus = isLegendary ? 21 : 11;


        int critChanceBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.CriticalChance.Value, string.Format("{0}", critChanceBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddCriticalDamageBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 20 to 30, or 30 to 45 for legendary.
        int minBonus = isLegendary ? 30 : 20;
        int maxBonus = isLegendary ? 46 : 31;


        int critDmgBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.CriticalDamage.Value, string.Format("{0}", critDmgBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddLifeStealBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 1 to 2, or 4 to 6 for legendary.
        int minBonus = isLegendary ? 4 : 1;
        int maxBonus = isLegendary ? 7 : 3;

        int lifeStealBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.LifeSteal.Value, string.Format("{0}", lifeStealBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddMaxHealthBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        int minBonus = isLegendary ? 10 : 5;
        int maxBonus = isLegendary ? 21 : 16;

        // Rolls 5 to 15 (10 to 20 for legendary), then scales by equipmentRank + 1. A roll of 12
        // on a rank 2 prototype is stored as 36, and rank 0 leaves the roll unchanged.
        int maxHpBonus = Random.Range(minBonus, maxBonus);
        maxHpBonus = maxHpBonus * (prototype.equipmentRank+1);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.MaxHealth.Value, string.Format("{0}", maxHpBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddHealthRegenBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 2 to 5, or 5 to 15 for legendary.
        int minBonus = isLegendary ? 5 : 2;
        int maxBonus = isLegendary ? 16 : 6;

        int healthRegenBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.HealthRegen.Value, string.Format("{0}", healthRegenBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddEvasionBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 1 to 2, or 3 to 5 for legendary.
        int minBonus = isLegendary ? 3 : 1;
        int maxBonus = isLegendary ? 6 : 3;

        int evasionBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.Evasion.Value, string.Format("{0}", evasionBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddDamageReductionBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 1 to 2, or 2 to 5 for legendary.
        int minBonus = isLegendary ? 2 : 1;
        int maxBonus = isLegendary ? 6 : 3;

        int damageReductionBonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.DamageReduction.Value, string.Format("{0}", damageReductionBonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddGoldBonus(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 5 to 10, or 10 to 15 for legendary.
        int minBonus = isLegendary ? 10 : 5;
        int maxBonus = isLegendary ? 16 : 11;

        int bonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.BonusGold.Value, string.Format("{0}", bonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    private static SavedInventory.SavedEquipment AddGameSpeed(Equipment prototype, SavedInventory.SavedEquipment equipment, bool isLegendary){
        // Rolls 1 to 4, or 4 to 8 for legendary.
        int minBonus = isLegendary ? 4 : 1;
        int maxBonus = isLegendary ? 9 : 5;

        int bonus = Random.Range(minBonus, maxBonus);
        SavedInventory.SavedStatBonus savedStat = new SavedInventory.SavedStatBonus(GameContants.EquipmentBonus.GameSpeed.Value, string.Format("{0}", bonus));
        return ApplyStat(equipment, savedStat, isLegendary);
    }

    /// <summary>
    /// Replaces both lists with new sorted lists. OrderBy is a stable sort, so two entries with the
    /// same key, as from a repeated draw, keep the order they were rolled in.
    /// </summary>
    private static SavedInventory.SavedEquipment SortStat(SavedInventory.SavedEquipment equipment){
        List<SavedInventory.SavedStatBonus> enchantedOriginal = equipment.enchantedStatBonuses;
        equipment.enchantedStatBonuses = enchantedOriginal.OrderBy(p => GameContants.GetBonusStatIndex(p.key)).ToList();

        List<SavedInventory.SavedStatBonus> legendaryOriginal = equipment.legendaryStatBonuses;
        equipment.legendaryStatBonuses = legendaryOriginal.OrderBy(p => GameContants.GetBonusStatIndex(p.key)).ToList();

        return equipment;
    }
}
