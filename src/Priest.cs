/*
 * Counts hits taken in chargeCount and mirrors the count on a text label. It computes heal amounts
 * from per-skill-level percentages of max health and attack. The actual healing goes through the
 * PriestHeal component, which is fetched and initialized in Init. The ChargeCount setter also
 * refreshes the label.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/**
 * Count the number of times being attacked. 
 * After getting attacked a set number of times, heal. 
 * Heal an additional percentage of attack damage and max HP.
 */
public class Priest : Hero
{
	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;

	private int requiredChargeForHeal;
	private int chargeCount;

	public List<float> percentageHealDamageFromDamage;
	public List<float> percentageHealDamageFromHp;

	private PriestHeal priestHeal;

	public override void Init(int level, Stats additionalStats)
	{
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Priest.Value;

		// This is set to 4 on every Init regardless of skill level; the RequiredChargeForHeal
		// property can change it later.
		requiredChargeForHeal = 4;

		// PriestHeal must be on the same GameObject; otherwise GetComponent returns null and the
		// Init call throws.
		priestHeal = GetComponent<PriestHeal>();
		priestHeal.Init(this);
		
		chargeGameObject.SetActive(false);

		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
		// Init does not reset chargeCount, so the label shows whatever count the instance already
		// holds.
		chargeCountText.text = chargeCount.ToString();
	}

	public override void OnMovedToNewDungeon()
	{
		base.OnMovedToNewDungeon();
	}

	public override void OnArrivedToNewDungeon()
	{
		base.OnArrivedToNewDungeon();
	}

	public override void OnDie()
	{
		base.OnDie();
	}

	public override void OnReceivedGotAttacked()
	{
		// Every hit counts, with no dead check and no cap in this method.
		chargeCount++;
		chargeCountText.text = chargeCount.ToString();
	}


	public int RequiredChargeForHeal
	{
		get
		{
			return requiredChargeForHeal;
		}

		set
		{
			requiredChargeForHeal = value;
		}
	}

	public int ChargeCount
	{
		get
		{
			return chargeCount;
		}

		set
		{
			chargeCount = value;
			chargeCountText.text = chargeCount.ToString();
		}
	}

	public float GetMinHealFromDamage(int skillLevel)
	{
		float percentage = percentageHealDamageFromDamage[skillLevel] / 100;
		float value = currentStats.minAttack.Max * percentage;
		value = Mathf.Ceil(value);
		return value;
	}

	public float GetMaxHealFromDamage(int skillLevel)
	{
		float percentage = percentageHealDamageFromDamage[skillLevel] / 100;
		float value = currentStats.maxAttack.Max * percentage;
		value = Mathf.Ceil(value);
		return value;
	}

	public float GetHealFromHp(int skillLevel)
	{
		float percentage = percentageHealDamageFromHp[skillLevel] / 100;
		float value = currentStats.health.Max * percentage;
		value = Mathf.Ceil(value);
		return value;
	}

	public float GetHealValue()
	{
		float healFromHealthPercentage = GetHealFromHp(skillLevel);
		float minHealFromDamage = GetMinHealFromDamage(skillLevel);
		float maxHealFromDamage = GetMaxHealFromDamage(skillLevel);
		// The float Random.Range includes both ends. Example: 20% of 300 max health gives 60, and
		// 30% of attack 10–15 gives 3 to 5 (4.5 rounds up to 5), so the heal falls between 63 and
		// 65.
		float healFromDamage = UnityEngine.Random.Range(minHealFromDamage, maxHealFromDamage);
		return healFromHealthPercentage + healFromDamage;
	}

	public float GetHealValue(float missingHealth)
	{
		// This adds 5% of the missing health on top, so 200 missing adds 10.
		float healFromMissingHealth = missingHealth * 0.05f;
		Debug.Log("healFromMissingHealth: " + healFromMissingHealth);
		float healFromHealthPercentage = GetHealFromHp(skillLevel);
		float minHealFromDamage = GetMinHealFromDamage(skillLevel);
		float maxHealFromDamage = GetMaxHealFromDamage(skillLevel);
		float healFromDamage = UnityEngine.Random.Range(minHealFromDamage, maxHealFromDamage);
		return healFromMissingHealth + healFromHealthPercentage + healFromDamage;
	}

	public void Heal()
	{
		priestHeal.Heal();
	}
}
