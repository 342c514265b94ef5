/*
 * A Hero holding evasion and double-strike tuning lists plus references to two passive components.
 * Init tags it as Thief. The getters that take a level return the double-strike damage range as a
 * percentage of min and max attack, rounded up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Thief : Hero
{
	public PassiveThiefAvoid passiveThiefAvoid;
	public PassiveThiefBonusEvasion passiveThiefBonusEvasion;

	public float flatEvasionBonus;
    public List<float> evasionBonuses;
    public List<float> flatMinDoubleStrikeBonus;
    public List<float> flatMaxDoubleStrikeBonus;
    public List<float> percentageDoubleStrikeBonus;

    public override void Init(int level, Stats additionalStats)
    {
        base.Init(level, additionalStats);
        heroClass = GameContants.HeroClass.Thief.Value;
    }

	public float GetMinDoubleStrikeDamage(int skillLevel)
    {
		// Example: 50% of a min attack of 9 gives 4.5, rounded up to 5.
		float value = currentStats.minAttack.Max * percentageDoubleStrikeBonus[skillLevel] / 100;
		value = (float) Math.Ceiling(value);
		return value;
	}

	public float GetMaxDoubleStrikeDamage(int skillLevel)
	{
		float value = currentStats.maxAttack.Max * percentageDoubleStrikeBonus[skillLevel] / 100;
		value = (float)Math.Ceiling(value);
		return value;
	}

    public override void ApplyBonusStatsToPartyMember (List <Hero> heroes) {
    }
}
