/*
 * Archer hero whose skill bonuses come from per-level lists indexed by skill level. Some getters
 * return a list entry directly, while others scale the current attack by the percentage entry.
 * GetDistanceBonusDamage rolls between those scaled minimum and maximum values.
 */
using System.Collections.Generic;
using UnityEngine;

public class Archer : Hero {

	/// <summary>
	/// Each bonus list must hold an entry for every reachable skill level, since the getters index
	/// them without bounds checks.
	/// </summary>
	public List<float> flatDistanceBonus;
	public List<float> percentageDistanceBonus;
	public List<float> flatMinSilverArrowBonus;
	public List<float> flatMaxSilverArrowBonus;
	public List<float> percentageSilverArrowBonus;
	public List<float> targetMaxHealthDamageBonus;

	public override void Init(int level, Stats additionalStats) {
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Archer.Value;
	}

	public float GetFlatDistanceBonusDamage() {
		return flatDistanceBonus[skillLevel];
	}

	public float GetPercentageDistanceBonusDamage() {
		return percentageDistanceBonus[skillLevel];
	}

	public float GetMinDistanceBonusDamage(int skillLevel) {
		// Uses the passed skillLevel rather than the field; for example, minAttack 45 at 10
		// percent gives 4.5, rounded up to 5.
		float value = currentStats.minAttack.Current * percentageDistanceBonus[skillLevel]/100;
		value = (float) System.Math.Ceiling(value);
		return value;
	}

	public float GetMaxDistanceBonusDamage(int skillLevel) {
		float value = currentStats.maxAttack.Current * percentageDistanceBonus[skillLevel]/100;
		value = (float) System.Math.Ceiling(value);
		return value;
	}

	public float GetDistanceBonusDamage(int skillLevel) {
		float value = GetMinDistanceBonusDamage(skillLevel);
		float maxValue = GetMaxDistanceBonusDamage(skillLevel);
		// Float Random.Range, so the result can be any value from the rounded minimum to the
		// rounded maximum inclusive.
		return Random.Range(value, maxValue);
		
	}

	public float GetFlatMinSilverArrowBonusDamage() {
		return flatMinSilverArrowBonus[skillLevel];
	}

	public float GetFlatMaxSilverArrowBonusDamage() {
		return flatMaxSilverArrowBonus[skillLevel];
	}

	public float GetPercentageSilverArrowBonusDamage() {
		return percentageSilverArrowBonus[skillLevel];
	}

	public float GetTargetMaxHealthBonusDamage() {
		return targetMaxHealthDamageBonus[skillLevel];
	}
}
