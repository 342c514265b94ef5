/*
 * Builds combat Stats for hero classes and monster types from a unit type string and a level.
 * GetStatsForUnit reads the current universe from the saved game and matches the type string
 * against the hero-class and monster-type constants. It then calls a per-type method that holds
 * base numbers, and most of those pass them to a shared builder that scales them by power curves
 * of level and universe. Heroes also get a fixed critical damage. In universes above 1, melee
 * monsters gain a critical chance and ranged monsters a random evasion chance.
 */
using UnityEngine;
using System;

public class UnitStatsGenerator  {

    public UnitStatsGenerator()
    {

    }
	/// <summary>
	/// Each if is tested in turn rather than as else-if, so if two constants shared a value the
	/// later match would win. The universe is passed as the rebirthCount argument for heroes, mini
	/// bosses and bosses alike.
	/// </summary>
	public static Stats GetStatsForUnit(string unitType, int level)
    {
        // Reads the save through GameDataManager.Instance on every call, so that instance and its
        // saved game must already exist.
        int currentUniverse = GameDataManager.Instance.GetNewSavedGame().currentUniverse;
        // This default is what comes back when unitType matches none of the constants below.
        Stats stats = Stats.CreateBasedStats();

        if (unitType.Equals(GameContants.HeroClass.Knight.Value))
            stats = GetStatsForKnight(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Thief.Value))
            stats = GetStatsForThief(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Priest.Value))
            stats = GetStatsForPriest(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Archer.Value))
            stats = GetStatsForArcher(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Wizard.Value))
            stats = GetStatsForWizard(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Barbarian.Value))
            stats = GetStatsForBarbarian(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Druid.Value))
            stats = GetStatsForDruid(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Paladin.Value))
            stats = GetStatsForPaladin(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Templar.Value))
            stats = GetStatsForTemplar(level, currentUniverse);
        if (unitType.Equals(GameContants.HeroClass.Necromancer.Value))
            stats = GetStatsForNecromancer(level, currentUniverse);

        if (unitType.Equals(GameContants.MonsterType.MeleeWeak.Value))
            stats = GetStatsForMeleeMonster(level, currentUniverse, true);
        if (unitType.Equals(GameContants.MonsterType.MeleeStrong.Value))
            stats = GetStatsForMeleeMonster(level, currentUniverse, false);
        if (unitType.Equals(GameContants.MonsterType.RangeWeak.Value))
            stats = GetStatsForRangeMonster(level, currentUniverse, true);
        if (unitType.Equals(GameContants.MonsterType.RangeStrong.Value))
            stats = GetStatsForRangeMonster(level, currentUniverse, false);
        if (unitType.Equals(GameContants.MonsterType.MiniMeleeBoss.Value))
            stats = GetStatsForMiniMeleeBoss(level, currentUniverse);
        if (unitType.Equals(GameContants.MonsterType.MiniRangeBoss.Value))
            stats = GetStatsForMiniRangeBoss(level, currentUniverse);
        if (unitType.Equals(GameContants.MonsterType.MeleeBoss.Value))
            stats = GetStatsForMeleeBoss(level, currentUniverse);
        if (unitType.Equals(GameContants.MonsterType.RangeBoss.Value))
            stats = GetStatsForRangeBoss(level, currentUniverse);

        return stats;
    }

    /// <summary>
    /// Computes level^1.3 * rebirthCount^0.3; for example, level 10 with rebirth 1 gives about
    /// 19.95. A rebirthCount of 0 makes the second factor 0, so hero stats reduce to their constant
    /// term.
    /// </summary>
    private static float GetMultiplyRatio(int level, int rebirthCount)
    {
        return (float)((float)Math.Pow(level, 1.3f) * Math.Pow(rebirthCount, 0.3));
    }
    
    /// <summary>
    /// Scales by level alone, with no rebirth factor; level 10 gives about 11.2.
    /// </summary>
    private static float GetMultiplyRatio(int level)
    {
        return (float)(Math.Pow(level, 1.05f));
    }

    /// <summary>
    /// Computes level^1.25 * rebirthCount^0.7. Its universe exponent is higher than the monster
    /// (0.65) and mini boss (0.6) curves, so bosses grow fastest as the universe rises.
    /// </summary>
    private static float GetMultiplyRatioForBoss (int level, int rebirthCount)
    {
        return (float)((float)Math.Pow(level, 1.25f) * Math.Pow(rebirthCount, 0.7f));
    }

    /// <summary>
    /// Computes level^1.25 * rebirthCount^0.65, used only by GetMonsterBasedStats.
    /// </summary>
    private static float GetMultiplyRatioForMonster(int level, int rebirthCount)
    {
        return (float)((float)Math.Pow(level, 1.25f) * Math.Pow(rebirthCount, 0.65f));
    }

    private static float GetMultiplyRatioForMiniBoss(int level, int rebirthCount)
    {
        return (float)((float)Math.Pow(level, 1.25f) * Math.Pow(rebirthCount, 0.6f));
    }

    /// <summary>
    /// Health is initHp * (ratio + 2) and each attack is init * (ratio + 8). For a weak melee
    /// monster at level 1 in universe 1 the ratio is 1, giving health 16.5 * 3 = 49.5 and minAttack
    /// about 3.9 * 9 = 35.1.
    /// </summary>
    private static Stats GetMonsterBasedStats(int level, int rebirthCount, float initHp, float initMinDmg, float initMaxDmg)
    {
        float health = initHp * GetMultiplyRatioForMonster(level, rebirthCount) + initHp * 2;
        float minAttack = initMinDmg * GetMultiplyRatioForMonster(level, rebirthCount) + initMinDmg * 8;
        float maxAttack = initMaxDmg * GetMultiplyRatioForMonster(level, rebirthCount) + initMaxDmg * 8;

        Stats stats = Stats.CreateBasedStats();
        // Each stat's Set receives the same value for both arguments.
        stats.minAttack.Set(minAttack, minAttack);
        stats.maxAttack.Set(maxAttack, maxAttack);
        stats.health.Set(health, health);

        return stats;
    }

    /// <summary>
    /// Like the monster builder, but health also gets the +8 constant: init * (ratio + 8). For a
    /// Knight at level 10, rebirth 1, the ratio is about 19.95, giving health about 44 * 27.95 =
    /// 1230, minAttack about 44.7 and maxAttack about 89.4.
    /// </summary>
    private static Stats GetHeroBasedStats(int level, int rebirthCount, float initHp, float initMinDmg, float initMaxDmg)
    {
        float health = initHp * GetMultiplyRatio(level, rebirthCount) + initHp * 8;
        float minAttack = initMinDmg * GetMultiplyRatio(level, rebirthCount) + initMinDmg * 8;
        float maxAttack = initMaxDmg * GetMultiplyRatio(level, rebirthCount) + initMaxDmg * 8;

        Stats stats = Stats.CreateBasedStats();
        stats.minAttack.Set(minAttack, minAttack);
        stats.maxAttack.Set(maxAttack, maxAttack);
        stats.health.Set(health, health);

        // Every hero gets critical damage 50; monster and boss stats keep whatever
        // CreateBasedStats sets.
        stats.criticalDamage.Set(50, 50);

        return stats;
    }

    public static Stats GetStatsForKnight(int level, int rebirthCount)
    {
        // When this flag is on, every hero class gets base health 100000 and zero attack, still
        // scaled by level and rebirth, so class differences vanish.
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 44, 1.6f, 3.2f);
    }

    public static Stats GetStatsForThief(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 34, 0.8f, 4.2f);
    }

    public static Stats GetStatsForPriest(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 26, 1.4f, 1.6f);
    }

    public static Stats GetStatsForArcher(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 26, 1.35f, 1.75f);
    }

    public static Stats GetStatsForWizard(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 26, 1.45f, 1.75f);
    }

    public static Stats GetStatsForBarbarian(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 38, 2.25f, 3.85f);
    }

    public static Stats GetStatsForDruid(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 26, 1.25f, 1.65f);
    }

    public static Stats GetStatsForPaladin(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 44, 2.4f, 3.4f);
    }

    public static Stats GetStatsForTemplar(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 44, 2.6f, 3.2f);
    }

    public static Stats GetStatsForNecromancer(int level, int rebirthCount)
    {
        if (GameDataManager.Instance.enableImmortalAndZeroDmg)
            return GetHeroBasedStats(level, rebirthCount, 100000, 0, 0);

        return GetHeroBasedStats(level, rebirthCount, 26, 1.45f, 1.75f);
    }

    //******************************************** MONSTERS **********************************************//
    public static Stats GetStatsForMeleeMonster(int level, int currentUniverse, bool isWeak)
    {
        // Both branches replace this default, so it is never returned.
        Stats stats = Stats.CreateBasedStats();
        if (isWeak)
            stats = GetMonsterBasedStats(level, currentUniverse, 16.5f, 3.8999999f, 4.3500004f);
        else
            stats = GetMonsterBasedStats(level, currentUniverse, 22.0f, 5.2f, 5.8f);

        // At universe 1 or below, critical chance stays at its default. Universe 2 gives 5 + 10 =
        // 15, and there is no cap, so universe 10 gives 55.
        if(currentUniverse > 1)
        {
            int minCriticalChance = 5 + (5 * currentUniverse);
            stats.criticalChance.Set(minCriticalChance, minCriticalChance);
        }

        return stats;
    }

    public static Stats GetStatsForRangeMonster(int level, int currentUniverse, bool isWeak)
    {
        Stats stats = Stats.CreateBasedStats();
        if (isWeak)
            stats = GetMonsterBasedStats(level, currentUniverse, 13.5f, 1.6500001f, 1.875f);
        else
            stats = GetMonsterBasedStats(level, currentUniverse, 18.0f, 2.2f, 2.5f);

        if(currentUniverse > 1)
        {
            // Evasion is rolled between a floor of 10 and a ceiling of 5 + 5 * universe, capped at
            // 30 from universe 5 onward. At universe 2 the roll falls in 10..15.
            int minEvasionChance = 10;
            int maxEvasionChance = 5 + (5 * currentUniverse);

            if (maxEvasionChance >= 30)
                maxEvasionChance = 30;

            // The int overload of Random.Range excludes its upper bound, so the +1 makes
            // maxEvasionChance reachable. Because the roll is random, two calls with the same
            // inputs can return different evasion.
            int evasionChance = UnityEngine.Random.Range(minEvasionChance, maxEvasionChance + 1);
            
            stats.evasionChance.Set(evasionChance, evasionChance);
        }

        return stats;
    }

    public static Stats GetStatsForMiniMeleeBoss(int level, int rebirthCount)
    {
        // Shifts the level by 6 before scaling. There is no constant term here, unlike the monster
        // builder. At level 1, universe 1, the effective level is 7, the ratio is about 11.4 and
        // health is about 260 * 11.4 = 2961.
        level = level + 6;

        float finalHp = 260 * GetMultiplyRatioForMiniBoss(level, rebirthCount);
        float finalMinAtk = 3.2f * GetMultiplyRatioForMiniBoss(level, rebirthCount);
        float finalMaxAtk = 3.8f * GetMultiplyRatioForMiniBoss(level, rebirthCount);

        Stats stats = Stats.CreateBasedStats();
        stats.minAttack.Set(finalMinAtk, finalMinAtk);
        stats.maxAttack.Set(finalMaxAtk, finalMaxAtk);
        stats.health.Set(finalHp, finalHp);

        return stats;
    }

    public static Stats GetStatsForMiniRangeBoss(int level, int rebirthCount)
    {
        // The +8 offset makes the ranged mini boss scale as if two levels above the melee one. It
        // shares the same health base but has a lower minimum attack.
        level = level + 8;

        float finalHp = 260 * GetMultiplyRatioForMiniBoss(level, rebirthCount);
        float finalMinAtk = 2.2f * GetMultiplyRatioForMiniBoss(level, rebirthCount);
        float finalMaxAtk = 3.6f * GetMultiplyRatioForMiniBoss(level, rebirthCount);

        Stats stats = Stats.CreateBasedStats();
        stats.minAttack.Set(finalMinAtk, finalMinAtk);
        stats.maxAttack.Set(finalMaxAtk, finalMaxAtk);
        stats.health.Set(finalHp, finalHp);

        return stats;
    }

    public static Stats GetStatsForMeleeBoss(int level, int rebirthCount)
    {
        // A +20 offset puts bosses well up the curve even at level 1. Level 21 with universe 1
        // gives a ratio of about 44.95 and health of about 750 * 44.95 = 33,700.
        level = level + 20;

        float finalHp = 750 * GetMultiplyRatioForBoss(level, rebirthCount);
        float finalMinAtk = 3.2f * GetMultiplyRatioForBoss(level, rebirthCount);
        float finalMaxAtk = 3.8f * GetMultiplyRatioForBoss(level, rebirthCount);

        Stats stats = Stats.CreateBasedStats();
        stats.minAttack.Set(finalMinAtk, finalMinAtk);
        stats.maxAttack.Set(finalMaxAtk, finalMaxAtk);
        stats.health.Set(finalHp, finalHp);

        return stats;
    }

    public static Stats GetStatsForRangeBoss(int level, int rebirthCount)
    {
        // The offset and base values match GetStatsForMeleeBoss, so both methods return equal
        // stats for the same inputs.
        level = level + 20;

        float finalHp = 750 * GetMultiplyRatioForBoss(level, rebirthCount);
        float finalMinAtk = 3.2f * GetMultiplyRatioForBoss(level, rebirthCount);
        float finalMaxAtk = 3.8f * GetMultiplyRatioForBoss(level, rebirthCount);

        Stats stats = Stats.CreateBasedStats();
        stats.minAttack.Set(finalMinAtk, finalMinAtk);
        stats.maxAttack.Set(finalMaxAtk, finalMaxAtk);
        stats.health.Set(finalHp, finalHp);

        return stats;
    }
}
