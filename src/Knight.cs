/*
 * A Hero subclass whose Init tags the class as Knight. It then adds extra health equal to a
 * skill-level percentage of its maximum health, rounded up.
 */
using System.Collections.Generic;
using UnityEngine;

public class Knight : Hero
{
    public List<float> flatBonusHp;
    public List<float> percentageBonusHp;
    public List<float> flatReflectDamage;
    public List<float> percentageReflectFromIncomingDamage;
    public List<float> percentageReflectFromHp;

    public override void Init(int level, Stats additionalStats) {
        base.Init(level, additionalStats);
        heroClass = GameContants.HeroClass.Knight.Value;

        // GetBonusHealth reads currentStats, so it has to run after base.Init has filled it in.
        float healthValue = GetBonusHealth(skillLevel);
        Stats bonusStats = Stats.CreateBasedStats();
        bonusStats.health.Set(healthValue, healthValue);
        currentStats.Add(bonusStats);
    }

    public float GetBonusHealth(int skillLevel) {
        // The list holds percentages. Example: max health 200 with 15 at this skill level gives
        // 30.
        float value = currentStats.health.Max * percentageBonusHp[skillLevel] / 100;
        value = Mathf.Ceil(value);
        return value;
    }

    public override void ApplyBonusStatsToPartyMember (List <Hero> heroes) {
    }
}
