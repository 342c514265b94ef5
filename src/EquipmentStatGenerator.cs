/*
 * Computes the base stats for an equipment template from its subtype, rank and the saved game's
 * current universe. GetStatForEquipment shifts the rank and picks a per-subtype builder. Most
 * builders scale a fixed base by GetMultiplyRatio, which grows with rank and universe and adds 20%
 * for legendary items. Rings instead dispatch on their key, and several ring stats are flat
 * formulas in rank. EquipmentList.Init calls this once per template after setting rank and
 * subtype.
 */
using UnityEngine;

public class EquipmentStatGenerator {
    public static Stats GetStatForEquipment(Equipment equipment, bool isLegendary){
        string equipmentSubType = equipment.equipmentSubType;
        string equipmentKey = equipment.equipmentKey;

        int rank = equipment.equipmentRank;

        // Normal ranks start at 1 and legendary ranks at 10, so rank index 0 never reaches the
        // power curve, where 0 would zero every scaled stat.
        rank += isLegendary ? 10 : 1;

        int maxUniverse = GameDataManager.Instance.GetNewSavedGame().currentUniverse;

        // The checks are independent ifs, so the last matching one wins. A subtype none of them
        // matches keeps these default base stats.
        Stats result = Stats.CreateBasedStats();
        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Sword.Value)){
            result = GetSwordStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Dagger.Value)){
            result = GetDaggerStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Staff.Value)){
            result = GetStaffStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Bow.Value)){
            result = GetBowStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Axe.Value)){
            result = GetAxeStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Mace.Value)){
            result = GetMaceStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Spear.Value)){
            result = GetSpearStats(rank, isLegendary);
        }

        if(equipmentSubType.Equals(GameContants.EquipmentSubType.Ring.Value)){
            result = GetRingStats(equipment, rank, isLegendary);
        }

        return result;
    }

    /// <summary>
    /// Returns rank^power × universe^0.95, plus 20% for legendary. Example: a normal sword at rank
    /// index 2 has rank 3 and power 1.45. With universe 1 the ratio is 3^1.45 ≈ 4.92, so minimum
    /// attack is 28.4 × 4.92 ≈ 139.7 and maximum is 30.8 × 4.92 ≈ 151.5. A legendary item at index
    /// 0 has rank 10 and power 1.5, for a ratio of 10^1.5 × 1.2 ≈ 37.9.
    /// </summary>
    private static float GetMultiplyRatio(int rank, bool isLegendary){
        int maxUniverse = GameDataManager.Instance.GetNewSavedGame().currentUniverse;
        float power = 1.45f;

        // The power is set by rank tier: 1.45 below rank 5, 1.5 for 5 to 6, 1.525 for 7 to 9, 1.5
        // for 10 to 12, 1.575 for 13 to 15 and 1.6 from rank 16.
        if(rank >= 5 && rank < 7){
            power = 1.50f;
        }
        if(rank >= 7 && rank < 10){
            power = 1.525f;
        }
        if(rank >= 10 && rank < 13){
            power = 1.5f;
        }
        if(rank >= 13 && rank < 16){
            power = 1.575f;
        }
        if(rank >= 16){
            power = 1.6f;
        }

        // The universe factor grows a little slower than linearly: universe 2 gives 2^0.95 ≈ 1.93.
        // A current universe of 0 would make the whole multiplier 0.
        float multiplier = (float)(System.Math.Pow(rank, power) * System.Math.Pow(maxUniverse, 0.95f)); 

        if( isLegendary ){
            multiplier += multiplier * 0.2f;
        }

        return multiplier;
    }

    private static float GetHealth(int rank, bool isLegendary){
        return 8f * GetMultiplyRatio(rank, isLegendary);
    }

    private static Stats GetSwordStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // The weapon builders differ only in their two base numbers; the ratio is computed once
        // for each end of the range.
        float minAttackDamage = 28.4f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 30.8f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetDaggerStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 25.4f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 40.8f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetStaffStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 23.2f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 29.6f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        

        return baseStat;
    }

    private static Stats GetBowStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 24.8f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 28.2f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetMaceStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 35.4f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 42.8f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetAxeStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 32.8f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 38.4f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetSpearStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 36.6f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 42.8f * GetMultiplyRatio(rank, isLegendary);

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    /// <summary>
    /// Ring stats depend on equipmentKey rather than subtype, and a key with no branch returns
    /// default base stats. Normal rings reach here with rank equal to the current universe, and
    /// legendary rings with rank 10.
    /// </summary>
    private static Stats GetRingStats(Equipment equipment, int rank, bool isLegendary){
        string ringKey = equipment.equipmentKey;

        Stats baseStat = Stats.CreateBasedStats();

        if(ringKey.Equals(GameContants.RingKey.RingDmg.Value)){
            baseStat = GetRingDmgStats(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingLifeSteal.Value)){
            baseStat = GetRingLifeSteal(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingCrit.Value)){
            baseStat = GetRingCritStats(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingHp.Value)){
            baseStat = GetRingHpStats(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingEvasion.Value)){
            baseStat = GetRingEvasionStats(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingDamageReduction.Value)){
            baseStat = GetRingDamageReductionStats(rank, isLegendary);
        }

        if(ringKey.Equals(GameContants.RingKey.RingGold.Value)){
            baseStat = GetRingGoldStats(rank, isLegendary);
        }

        return baseStat;
    }

    #region ring stats

    private static Stats GetRingDmgStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float minAttackDamage = 28.25f * GetMultiplyRatio(rank, isLegendary);
        float maxAttackDamage = 32.65f * GetMultiplyRatio(rank, isLegendary);

        Debug.Log( string.Format("{0}~{1}", minAttackDamage, maxAttackDamage) );

        baseStat.minAttack.Set(minAttackDamage, minAttackDamage);
        baseStat.maxAttack.Set(maxAttackDamage, maxAttackDamage);

        return baseStat;
    }

    private static Stats GetRingCritStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // Flat in rank, so isLegendary matters only through the raised rank. A normal ring in
        // universe 3 gets 18 crit chance and 40 crit damage; a legendary ring gets 25 and 75.
        int critChance = 15 + rank;
        int critDamage = 25 + (5 * rank);

        baseStat.criticalChance.Set(critChance, critChance);
        baseStat.criticalDamage.Set(critDamage, critDamage);

        return baseStat;
    }

    private static Stats GetRingLifeSteal(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // Life steal is 2 + rank, for example 5 at rank 3 and 12 at rank 10.
        int lifeSteal = 2 + rank;
        baseStat.lifeSteal.Set(lifeSteal, lifeSteal);

        return baseStat;
    }

    private static Stats GetRingHpStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        float health = 100f * GetMultiplyRatio(rank, isLegendary);
        // Regen scales with the same ratio as health, at one tenth of its base.
        float healthRegen = 10f * GetMultiplyRatio(rank, isLegendary);

        baseStat.health.Set(health, health);
        baseStat.healthRegen.Set(healthRegen, healthRegen);

        return baseStat;
    }

    private static Stats GetRingEvasionStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // Gives 16 for a normal ring in universe 1 and 25 for a legendary ring.
        int evasion = 15 + rank;
        baseStat.evasionChance.Set(evasion, evasion);

        return baseStat;
    }

    private static Stats GetRingDamageReductionStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // Uses the same 15 + rank formula as evasion.
        int damageReduction = 15 + rank;
        baseStat.damageReduction.Set(damageReduction, damageReduction);

        return baseStat;
    }

    private static Stats GetRingGoldStats(int rank, bool isLegendary){
        Stats baseStat = Stats.CreateBasedStats();

        // Gives 10 per rank: 30 at rank 3 and 100 at rank 10.
        int goldBonus = 10 * rank;
        baseStat.goldBonus.Set(goldBonus, goldBonus);

        return baseStat;
    }

    #endregion
}
