/*
 * Holds one rune's type string, rank and value text, and turns them into a Stats bonus. Per-type
 * formulas derive the value text from rank. GetStats regenerates that text first and then parses
 * it into the matching Stats field, so rank is what actually sets the bonus. Both dispatchers
 * choose a branch by comparing runeType with the string form of each RUNE_TYPE. A type string that
 * matches no branch therefore yields an empty value and an empty Stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SavedRune : SavedItem
{
    /// <summary>
    /// Kept as the string form of a RUNE_TYPE, not the enum. Every dispatch below uses exact string
    /// equality against GetRuneTypeString output, so this must match that output character for
    /// character.
    /// </summary>
    public string runeType;
    public int rank;
    /// <summary>
    /// Value text is "min~max" for damage runes and a single number for the others; GetStats
    /// overwrites it from rank before any parser reads it.
    /// </summary>
    private string value;

    private Dictionary<GameContants.RUNE_TYPE, string> RUNE_NAME = GameContants.RUNE_NAME;

    /// <summary>
    /// Rank stays 0 and value stays null until GetStats regenerates the value.
    /// </summary>
    public SavedRune()
    {
        this.runeType = GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.NONE);
    }

    /// <summary>
    /// Keeps the given text but draws a random rank; Random.Range with int bounds returns 0 to 9,
    /// since the upper bound 10 is excluded.
    /// </summary>
    public SavedRune(string runeType, string value)
    {
        this.runeType = runeType;
        this.value = value;
        this.rank = UnityEngine.Random.Range(0, 10);
    }

    /// <summary>
    /// Rank must be assigned before GenerateValue runs, because every formula reads it; for
    /// example, a CRIT rune of rank 3 gets "4".
    /// </summary>
    public SavedRune(string runeType, int rank)
    {
        this.runeType = runeType;
        this.rank = rank;
        this.value = GenerateValue();
    }

    /// <summary>
    /// The rank comes from the random draw in the (string, string) constructor. The fixed value
    /// text given here lasts only until the first GetStats call replaces it with the rank-derived
    /// text.
    /// </summary>
    public static SavedRune CreateRandomSavedRune()
    {
        string randomRuneType = GameContants.GetRuneTypeString(GameContants.GetRandomRuneType());
        SavedRune newSavedRune;

        if (randomRuneType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.DMG)))
        {
            newSavedRune = new SavedRune(randomRuneType, "1-1");
        }
        else
        {
            newSavedRune = new SavedRune(randomRuneType, "1");
        }

        return newSavedRune;
    }

    public string GetValue()
    {
        return this.value;
    }

    public override Stats GetStats()
    {
        Stats stats = new Stats();
        // Rebuilds the text from the current rank so the parsers read numbers that agree with
        // rank, even when the stored text came from another constructor or rank changed
        // afterwards.
        this.value = GenerateValue();

        // A type that matches none of these branches falls through and returns the empty Stats
        // created above.
        if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.DMG)))
        {
            stats = GetStatsFromDamageRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.CRIT)))
        {
            stats = GetStatsFromCritRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.CRIT_DMG)))
        {
            stats = GetStatsFromCritDamageRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.HP)))
        {
            stats = GetStatsFromHealthRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.HP_REG)))
        {
            stats = GetStatsFromHealthRegenRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.DMG_RED)))
        {
            stats = GetStatsFromDamageReductionRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.EVA)))
        {
            stats = GetStatsFromEvasionRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.GOLD)))
        {
            stats = GetStatsFromGoldRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.EXP)))
        {
            stats = GetStatsFromExpRune();
        }

        return stats;
    }

    /// <summary>
    /// Returns an empty string when runeType matches none of the branches.
    /// </summary>
    private string GenerateValue()
    {
        string generatedValue = string.Empty;
        if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.DMG)))
        {
            generatedValue = GenerateValueFromDamageRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.CRIT)))
        {
            generatedValue = GenerateValueFromCritRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.CRIT_DMG)))
        {
            generatedValue = GenerateValueFromCritDamageRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.HP)))
        {
            generatedValue = GenerateValueFromHealthRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.HP_REG)))
        {
            generatedValue = GenerateValueFromHealthRegenRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.DMG_RED)))
        {
            generatedValue = GenerateValueFromDamageReductionRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.EVA)))
        {
            generatedValue = GenerateValueFromEvasionRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.GOLD)))
        {
            generatedValue = GenerateValueFromGoldRune();
        }
        else if (this.runeType.Equals(GameContants.GetRuneTypeString(GameContants.RUNE_TYPE.EXP)))
        {
            generatedValue = GenerateValueFromExpRune();
        }

        return generatedValue;
    }

    /// <summary>
    /// Damage spans from rank to twice rank: rank 3 gives "3~6" and rank 0 gives "0~0".
    /// </summary>
    private string GenerateValueFromDamageRune()
    {
        float minDmg = 1f * this.rank;
        float maxDmg = 2f * this.rank;
        return string.Format("{0}~{1}", minDmg, maxDmg);
    }

    private string GenerateValueFromCritRune()
    {
        // One per rank on a base of 1: rank 0 gives "1" and rank 9 gives "10".
        float critChance = 1f + this.rank;
        return string.Format("{0}", critChance);
    }

    private string GenerateValueFromCritDamageRune()
    {
        // Base 9 plus rank, so rank 3 gives "12".
        float critPercentage = 9f + this.rank;
        return string.Format("{0}", critPercentage);
    }

    private string GenerateValueFromHealthRune()
    {
        // Fifteen per rank, so rank 3 gives "45".
        float health = 15f * this.rank;
        return string.Format("{0}", health);
    }

    private string GenerateValueFromHealthRegenRune()
    {
        float healthRegen = 1f * this.rank;
        return string.Format("{0}", healthRegen);
    }

    private string GenerateValueFromEvasionRune()
    {
        float evasionChance = 1f + this.rank;
        return string.Format("{0}", evasionChance);
    }

    private string GenerateValueFromDamageReductionRune()
    {
        float reduction = 1f * this.rank;
        return string.Format("{0}", reduction);
    }

    private string GenerateValueFromGoldRune()
    {
        // Five per rank, so rank 4 gives "20".
        float gold = 5f * this.rank;
        return string.Format("{0}", gold);
    }

    private string GenerateValueFromExpRune()
    {
        float buff = 5f * this.rank;
        return string.Format("{0}", buff);
    }

    //GET STATS
    private Stats GetStatsFromDamageRune()
    {
        Stats stats = new Stats();
        // Rebuilds the text from rank rather than reading value, then splits it on '~'. The
        // separator must stay the one that GenerateValueFromDamageRune writes, or the split will
        // not produce two parts.
        string[] val = GenerateValueFromDamageRune().Split('~');
        float minDmg = float.Parse(val[0]);
        float maxDmg = float.Parse(val[1]);

        // Every builder in this class passes the same number as both arguments of Set.
        stats.minAttack.Set(minDmg, minDmg);
        stats.maxAttack.Set(maxDmg, maxDmg);

        return stats;
    }

    private Stats GetStatsFromCritRune()
    {
        Stats stats = new Stats();
        // Value holds numeric text here because GetStats regenerated it just before dispatching.
        float critChance = float.Parse(this.value);
        stats.criticalChance.Set(critChance, critChance);

        return stats;
    }

    private Stats GetStatsFromCritDamageRune()
    {
        Stats stats = new Stats();
        float critDamage = float.Parse(this.value);
        stats.criticalDamage.Set(critDamage, critDamage);

        return stats;
    }

    private Stats GetStatsFromHealthRune()
    {
        Stats stats = new Stats();
        float health = float.Parse(this.value);
        stats.health.Set(health, health);

        return stats;
    }

    private Stats GetStatsFromHealthRegenRune()
    {
        Stats stats = new Stats();
        float health = float.Parse(this.value);
        stats.healthRegen.Set(health, health);

        return stats;
    }

    private Stats GetStatsFromEvasionRune()
    {
        Stats stats = new Stats();
        float evasionChance = float.Parse(this.value);
        stats.evasionChance.Set(evasionChance, evasionChance);

        return stats;
    }

    private Stats GetStatsFromDamageReductionRune()
    {
        Stats stats = new Stats();
        float reduction = float.Parse(this.value);
        stats.damageReduction.Set(reduction, reduction);

        return stats;
    }

    private Stats GetStatsFromGoldRune()
    {
        Stats stats = new Stats();
        float gold = float.Parse(this.value);
        stats.goldBonus.Set(gold, gold);

        return stats;
    }

    private Stats GetStatsFromExpRune()
    {
        return new Stats();
    }
}
