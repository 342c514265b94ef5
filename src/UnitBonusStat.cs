/*
 * Pairs a kind of bonus with its value, kept as a string. Serializable lets Unity show and save it
 * in the Inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitBonusStat 
{
    public enum UnitBonusStatType
    {
        BonusDamage,
        BonusDamagePercentage,
        BonusHp,
        BonusHpPercentage,
        BonusCrit,
        BonusCritDamage,
        BonusEvasion,
        BonusGold,
        BonusExp
    }

    public UnitBonusStatType bonusStatType;
    public string value;
}
