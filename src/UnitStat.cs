/*
 * Keeps a flat-float stat block. CalculateStats fills the hidden derived fields from the base,
 * growth and level values, and the Add methods then raise them either flat or by percent, in call
 * order.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitStat
{
    [HideInInspector]
    public string name;
    public int level;
    public float baseHp;
    public float growthHp;

    [HideInInspector]
    public float maxHp;
    [HideInInspector]
    public float currentHp;
    [HideInInspector]
    public float hpRegen;

    public float growthMinDamage;
    public float growthMaxDamage;

    [HideInInspector]
    public float minDamage;
    [HideInInspector]
    public float maxDamage;
    [HideInInspector]
    public float critChance;
    [HideInInspector]
    public float critDamage;
    [HideInInspector]
    public float evasion;

    [HideInInspector]
    public int attackRange = 1;
    [HideInInspector]
    public int moveRange = 1;
    [HideInInspector]
    public float moveTime = 0.12f;

    public void CalculateStats()
    {
        // For example, baseHp 100, growthHp 20 and level 5 give 200, and currentHp starts full.
        // Damage has no base term, so level 0 gives 0 damage.
        maxHp = baseHp + level * growthHp;
        currentHp = maxHp;
        hpRegen = 0;

        minDamage = level * growthMinDamage;
        maxDamage = level * growthMaxDamage;
        critChance = 0;
        critDamage = 0;
        evasion = 0;
    }

    public void AddDamage(float minDamage, float maxDamage)
    {
        this.minDamage += minDamage;
        this.maxDamage += maxDamage;
    }

    /// <summary>
    /// The percent is of the current value, so order matters: on 20, +10 then +50% gives 45, but
    /// +50% then +10 gives 40.
    /// </summary>
    public void AddDamagePercentage(float percentage)
    {
        minDamage += (percentage/100) * minDamage;
        maxDamage += (percentage/100) * maxDamage;
    }

    /// <summary>
    /// Raises maxHp only. currentHp is unchanged.
    /// </summary>
    public void AddHp(float hp)
    {
        maxHp += hp;
    }

    public void AddHpPercentage(float percentage)
    {
        maxHp += (percentage/100) * maxHp;
        
    }

    public void AddHpRegen(float hpRegen)
    {
        this.hpRegen += hpRegen;
    }

    public void AddHpRegenPercentage(float percentage)
    {
        hpRegen += (percentage/100) * hpRegen;
    }

    /// <summary>
    /// The float Range includes both ends and the cast truncates, so from 3 to 5 the result is 3 or
    /// 4, and 5 only on an exact roll of maxDamage.
    /// </summary>
    public int GetRandomDamage()
    {
        return (int)(UnityEngine.Random.Range(minDamage, maxDamage));
    }

    public void Log()
    {
        Debug.Log("******************************************************");
        Debug.Log("Name: " + name);
        Debug.Log("Level: " + level);
        Debug.Log("Hp: " + maxHp);
        Debug.Log("Damage: " + minDamage + " ~ " + maxDamage);
        Debug.Log("Crit. : " + critChance);
        Debug.Log("Crit. Damage: " + critDamage);
        Debug.Log("Evasion: " + evasion);
        Debug.Log("******************************************************");
    }
}
