/*
 * Holds a name, a level, growthStats and a private currentStats, with the same method set as
 * UnitStat but empty bodies. Nothing here assigns currentStats, and GetRandomDamage returns 0.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitStat_New
{
    [HideInInspector]
    public string name;
    public int level;
    public Stats growthStats;

    private Stats currentStats;

    public void CalculateStats()
    {
        
    }

    public void AddDamage(float minDamage, float maxDamage)
    {
        
    }

    public void AddDamagePercentage(float percentage)
    {
        
    }

    public void AddHp(float hp)
    {
        
    }

    public void AddHpPercentage(float percentage)
    {
        
    }

    public void AddHpRegen(float hpRegen)
    {
        
    }

    public void AddHpRegenPercentage(float percentage)
    {
        
    }

    public int GetRandomDamage()
    {
        return 0;
    }

    public void Log()
    {
        
    }
}
