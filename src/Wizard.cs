/*
 * A Hero that counts attack notifications as charges, shows them on a label, and pushes each new
 * count to its WizardAttack component. Init fetches that component, so it must sit on the same
 * GameObject. ResetChargeCount zeroes the count and updates both the label and WizardAttack. The
 * getters give per-charge bonuses for a skill level, rounded up when derived from attack.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Wizard : Hero
{
	private WizardAttack wizardAttack;

	public List<float> flatBonusPerCharge;
	public List<float> percentageBonusPerCharge;

	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;

	private int chargeCount;

	public override void Init(int level, Stats additionalStats)
    {
        base.Init(level, additionalStats);
        heroClass = GameContants.HeroClass.Wizard.Value;

		wizardAttack = GetComponent<WizardAttack> ();

		chargeGameObject.SetActive(false);

		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
	}

	public override void OnMovedToNewDungeon()
	{
		base.OnMovedToNewDungeon();
	}

	public override void OnArrivedToNewDungeon()
	{
		base.OnArrivedToNewDungeon();
	}

	public override void OnReceivedNotifyAttack (){
		// A dead wizard gains no charge, but the label and WizardAttack are still refreshed with
		// the unchanged count.
		if (!IsDead()) {
			chargeCount++;
		}
		chargeCountText.text = chargeCount.ToString();
		wizardAttack.SetChargeCount (chargeCount);
	}

	public override void OnDie(){
		base.OnDie ();
	}

	/// <summary>
	/// This uses the current skillLevel, unlike the sibling getters that take a level.
	/// </summary>
	public float GetFlatBonusPerCharge()
	{
		return flatBonusPerCharge[skillLevel];
	}

	public float GetPercentageBonusPerCharge(int skillLevel)
	{
		return percentageBonusPerCharge[skillLevel];
	}

	public float GetMinBonusDamagePerCharge(int skillLevel)
	{
		// Example: 20% of a min attack of 12 gives 2.4, rounded up to 3.
		float value = currentStats.minAttack.Max * percentageBonusPerCharge[skillLevel] / 100;
		value = Mathf.Ceil(value);
		return value;
	}

	public float GetMaxBonusDamagePerCharge(int skillLevel)
	{
		float value = currentStats.maxAttack.Max * percentageBonusPerCharge[skillLevel] / 100;
		value = Mathf.Ceil(value);
		return value;
	}

	public void ResetChargeCount()
	{
		// Clears the count and syncs both the label and WizardAttack, so all three stay in
		// agreement.
		chargeCount = 0;
		chargeCountText.text = chargeCount.ToString();
		wizardAttack.SetChargeCount(chargeCount);
	}
}
