/*
 * A Hero whose skill values come from per-skill-level ratio lists: mark damage from max health or
 * attack, a mark heal from max health, and a toggleable damage-reduction bonus. The getters
 * without a level parameter use the current skillLevel and return unrounded values. The overloads
 * that take a level round up with Mathf.Ceil and read the Max of each attack bound.
 */
using UnityEngine;
using System.Collections.Generic;

public class Paladin : Hero
{
	[SerializeField]
	private List<float> markDamageFromHpRatios;
	[SerializeField]
	private List<float> markDamageFromDamageRatios;
	[SerializeField]
	private List<float> markHealFromHpRatios;

	[SerializeField]
	private List<float> damageReductionBonuses;
	/// <summary>
	/// Tracks whether the bonus is currently added to damageReduction, so it is never applied
	/// twice.
	/// </summary>
	private bool damageReductionBonusActive;

	public override void Init(int level, Stats additionalStats)
	{
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Paladin.Value;
	}

	public void SetEnableDamageReductionBonus(bool enable)
	{
		// Repeating the current state does nothing, which makes the toggle idempotent.
		if ((damageReductionBonusActive && enable) || (!damageReductionBonusActive && !enable))
		{
			return;
		}

		var damageReductionValue = GetDamageReductionBonus();
		// Example: a bonus of 10 adds 10 to the max on enable and subtracts 10 on disable, using
		// the value at the current skill level.
		damageReductionValue = damageReductionValue * (enable ? 1 : -1);
		currentStats.damageReduction.ModifyMax(damageReductionValue);
		damageReductionBonusActive = enable;

		Debug.Log(string.Format("enable damage reduction bonus:{0}, bonus: {1}", enable, currentStats.damageReduction.Max));
	}

	public float GetDamageReductionBonus()
	{
		return damageReductionBonuses[skillLevel];
	}

	public float GetMarkDamageFromHpRatio()
	{
		// Ratios are stored as percentages: 20 with 500 max health gives 100.
		float ratio = markDamageFromHpRatios[skillLevel] / 100;
		return currentStats.health.Max * ratio;
	}
	
    public float GetMarkDamageFromDamageRatio()
	{
		float ratio = markDamageFromDamageRatios[skillLevel] / 100;
		// This reads maxAttack.Current, while the description overloads read the Max of each
		// attack bound.
		return currentStats.maxAttack.Current * ratio;
    }

	public float GetHeal()
	{
		float ratio = markHealFromHpRatios[skillLevel] / 100;
		return currentStats.health.Max * ratio;
	}
    /**
	 * added for skill description
	 */
	public float GetMarkDamageFromHpRatio(int skillLevel)
	{
		float ratio = markDamageFromHpRatios[skillLevel] / 100;
		return Mathf.Ceil(currentStats.health.Max * ratio);
	}

    /**
	 * added for skill description
	 */
	public float GetMinMarkDamageFromDamageRatio(int skillLevel)
    {
		float ratio = markDamageFromDamageRatios[skillLevel] / 100;
		return Mathf.Ceil(currentStats.minAttack.Max * ratio);
	}

	/**
	 * added for skill description
	 */
	public float GetMaxMarkDamageFromDamageRatio(int skillLevel)
    {
		float ratio = markDamageFromDamageRatios[skillLevel] / 100;
		return Mathf.Ceil(currentStats.maxAttack.Max * ratio);
	}

	/**
	 * added for skill description
	 */
	public float GetHeal(int skillLevel)
    {
		float ratio = markHealFromHpRatios[skillLevel] / 100;
		return Mathf.Ceil(currentStats.health.Max * ratio);
	}
}
