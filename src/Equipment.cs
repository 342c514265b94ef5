/*
 * Models an equipment item whose total stats sum three layers: base, enchanted and legendary.
 * InitStats must run before the layers are read, since it creates the two bonus layers and empty
 * bonus lists. MakePrototype clones the item and reinitialises it with the same base stats, so the
 * copy starts without bonuses. ApplyBonusStats loads saved bonus entries, parsing each string
 * value into its stat, and GetSellPrice derives a price from rank, subtype and the number of
 * bonuses.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Equipment : MonoBehaviour
{
    public string equipmentKey;
    [HideInInspector] public string equipmentType;
    [HideInInspector] public string equipmentSubType;
    [HideInInspector] public int equipmentRank;
    public string equipmentName;

    public Sprite equipmentSprite;

    private Stats normalStats;
    private Stats enchantedStats;
    private Stats legendaryStats;

    /// <summary>
    /// The entry counts decide IsEnchanted, IsLegendary and the sell percentage.
    /// </summary>
    private List<SavedInventory.SavedStatBonus> enchantedBonusList;
    private List<SavedInventory.SavedStatBonus> legendaryBonusList;

    private int price;

    /// <summary>
    /// Instantiate copies the object, and the fields are then set explicitly, including those
    /// hidden from the inspector; InitStats resets the bonus layers rather than carrying them over.
    /// </summary>
    public Equipment MakePrototype()
    {
        Equipment prototype = Instantiate(this);
        prototype.equipmentKey = equipmentKey;
        prototype.equipmentType = equipmentType;
        prototype.equipmentSubType = equipmentSubType;
        prototype.equipmentRank = equipmentRank;
        prototype.equipmentSprite = equipmentSprite;
        prototype.equipmentName = equipmentName;

        prototype.InitStats(normalStats);

        return prototype;
    }

    /// <summary>
    /// Calling this again discards any bonuses already applied, because both bonus layers and lists
    /// are replaced.
    /// </summary>
    public void InitStats(Stats normalStats)
    {
        this.normalStats = normalStats;
        this.enchantedStats = Stats.CreateBasedStats();
        this.legendaryStats = Stats.CreateBasedStats();

        this.enchantedBonusList = new List<SavedInventory.SavedStatBonus>();
        this.legendaryBonusList = new List<SavedInventory.SavedStatBonus>();
    }

    /// <summary>
    /// Starts from a fresh base and adds the base, enchanted and legendary layers in turn.
    /// </summary>
    public Stats GetAllStats()
    {
        Stats stats = Stats.CreateBasedStats();

        stats.Add(normalStats);
        stats.Add(enchantedStats);
        stats.Add(legendaryStats);

        return stats;
    }

    public Stats GetNormalStats()
    {
        return normalStats;
    }

    public Stats GetEnchantedStats()
    {
        return enchantedStats;
    }

    public Stats GetLegendaryStats()
    {
        return legendaryStats;
    }

    public bool IsLegendary()
    {
        return legendaryBonusList.Count > 0;
    }

    public bool IsEnchanted()
    {
        return enchantedBonusList.Count > 0;
    }

    public void SetPrice(int price)
    {
        this.price = price;
    }

    public int GetPrice()
    {
        return price;
    }

    /// <summary>
    /// The base price depends only on whether any legendary bonus exists. The rate is 30% plus 4%
    /// per enchanted and 12% per legendary bonus, e.g. price 1000 with two enchanted and one
    /// legendary gives 0.3+0.08+0.12=0.5, so 500. The int cast drops the fraction, and the stored
    /// price is overwritten as a side effect.
    /// </summary>
    public int GetSellPrice()
    {
        if (legendaryBonusList.Count > 0)
        {
            SetPrice(GameContants.GetLegendaryEquipmentPrice(this.equipmentRank));
        } else
        {
            SetPrice(GameContants.GetEquipmentPrice(this.equipmentRank, equipmentSubType));
        }

        float percentage = 0.3f + (0.04f * (float)enchantedBonusList.Count) + (0.12f * (float)legendaryBonusList.Count);

        int sellPrice = (int)(price * percentage);
        Debug.Log("sellPrice: " + sellPrice);
        return sellPrice;

    }

    /// <summary>
    /// Created on demand so callers get a list even when InitStats has not run.
    /// </summary>
    public List<SavedInventory.SavedStatBonus> GetEnchantedBonusList()
    {
        if (enchantedBonusList == null)
        {
            enchantedBonusList = new List<SavedInventory.SavedStatBonus>();
        }
        return enchantedBonusList;
    }

    public List<SavedInventory.SavedStatBonus> GetLegendaryBonusList()
    {
        if (legendaryBonusList == null ) { 
            legendaryBonusList = new List<SavedInventory.SavedStatBonus>();
        }
        return legendaryBonusList;
    }

    /// <summary>
    /// The saved lists are taken directly as this item's lists, and each entry is then applied onto
    /// the current enchanted or legendary layer.
    /// </summary>
    public void ApplyBonusStats(SavedInventory.SavedEquipment savedEquipment)
    {
        this.enchantedBonusList = savedEquipment.enchantedStatBonuses;
        this.legendaryBonusList = savedEquipment.legendaryStatBonuses;

        enchantedStats = ApplyStats(enchantedStats, enchantedBonusList);

        legendaryStats = ApplyStats(legendaryStats, legendaryBonusList);
    }



    /// <summary>
    /// Each entry's key is compared against every known bonus key; keys matching none are skipped.
    /// </summary>
    private Stats ApplyStats(Stats stats, List<SavedInventory.SavedStatBonus> statBonuses)
    {
        foreach (var savedBonus in statBonuses)
        {
            string bonusKey = savedBonus.key;
            string bonusValue = savedBonus.value;

            if (bonusKey.Equals(GameContants.EquipmentBonus.AttackDamage.Value))
            {
                stats = ApplyAttackDamage(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.CriticalChance.Value))
            {
                stats = ApplyCriticalChance(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.CriticalDamage.Value))
            {
                stats = ApplyCriticalDamage(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.LifeSteal.Value))
            {
                stats = ApplyLifeSteal(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.MaxHealth.Value))
            {
                stats = ApplyMaxHealth(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.HealthRegen.Value))
            {
                stats = ApplyHealthRegen(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.Evasion.Value))
            {
                stats = ApplyEvasion(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.DamageReduction.Value))
            {
                stats = ApplyDamageReduction(stats, bonusValue);
            }

            if (bonusKey.Equals(GameContants.EquipmentBonus.BonusGold.Value))
            {
                stats = ApplyBonusGold(stats, bonusValue);
            }
        }

        return stats;

    }

    /// <summary>
    /// Expects "min~max", e.g. "3~7" gives min 3 and max 7; a value without '~' throws when
    /// values[1] is read, and float.Parse follows the current culture's number format.
    /// </summary>
    private Stats ApplyAttackDamage(Stats stats, string value)
    {
        string[] values = value.Split('~');
        var min = float.Parse(values[0]);
        var max = float.Parse(values[1]);

        stats.minAttack.Modify(min, min);
        stats.maxAttack.Modify(max, max);

        return stats;
    }

    private Stats ApplyCriticalChance(Stats stats, string value)
    {
        // The parsed value is passed as both arguments of Modify, as in every single-value bonus
        // below.
        var bonus = float.Parse(value);

        stats.criticalChance.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyCriticalDamage(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.criticalDamage.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyLifeSteal(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.lifeSteal.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyMaxHealth(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.health.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyHealthRegen(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.healthRegen.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyEvasion(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.evasionChance.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyDamageReduction(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.damageReduction.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyBonusGold(Stats stats, string value)
    {
        var bonus = float.Parse(value);

        stats.goldBonus.Modify(bonus, bonus);

        return stats;
    }

    private Stats ApplyGameSpeed(Stats stats, string value)
    {
        return stats;
    }
}
