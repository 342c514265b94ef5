/*
 * Barbarian hero that builds charges toward a fury state: each hit taken adds three, and each
 * attack reported through IncreaseChargeCountFromAttack adds one. Reaching the cap of ten switches
 * BarbarianAttack to its fury attack and raises attack and crit chance by the skill-level bonuses.
 * Charges are ignored while fury is on or the hero is dead, and the fury effect object is hidden
 * during death and dungeon moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barbarian : Hero {

	[SerializeField]
	private List<float> percentageBonusDamages;
	[SerializeField]
	private List<float> critBonuses;
	[SerializeField]
	private List<float> lifeStealBonuses;

	private int chargeCount;
	private int maxChargeCount;
	private bool enableFury;
	private BarbarianAttack barbarianAttack;
	private _2dxFX_Fire furyEffect;
	[SerializeField]
	public GameObject furyFX;
	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;

	public override void Init(int level, Stats additionalStats) {
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Barbarian.Value;
		maxChargeCount = 10;
		barbarianAttack = GetComponent<BarbarianAttack>();
		chargeGameObject.SetActive(false);
		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
		chargeCountText.text = string.Format("{0}/{1}", chargeCount, maxChargeCount);
	}

	public override void OnDie() {
		base.OnDie();
		furyFX.SetActive(false);
	}

	public override void OnMovedToNewDungeon() {
		base.OnMovedToNewDungeon();
		furyFX.SetActive(false);
	}


	public override void OnArrivedToNewDungeon() {
		base.OnArrivedToNewDungeon();
		// Reshows the fury effect after a dungeon move only if fury is still on.
		furyFX.SetActive(enableFury);
	}

	public override void OnGetAttacked(Unit fromUnit, float damage) {
		base.OnGetAttacked(fromUnit, damage);
		if (enableFury || IsDead())
		{
			return;
		}
		// For example, eight charges plus a hit gives eleven, which UpdateChargeCount clamps to
		// ten and turns into fury.
		chargeCount += 3;
		UpdateChargeCount();
	}

	public void IncreaseChargeCountFromAttack() {
		if (enableFury || IsDead())
		{
			return;
		}
		chargeCount++;
		UpdateChargeCount();
	}

	private void UpdateChargeCount() {
		if (chargeCount >= maxChargeCount)
		{
			chargeCount = maxChargeCount;
			barbarianAttack.EnableFuryAttack();
			SetEnableFury(true);
		}
		chargeCountText.text = string.Format("{0}/{1}", chargeCount, maxChargeCount);
	}

	public bool IsFuryEnabled() {
		return enableFury;
	}

	public void SetEnableFury(bool enable) {
		enableFury = enable;
		chargeCount = enable ? maxChargeCount : 0;
		// Disabling applies the negated percentages of the current skill level and resets charges
		// to zero, so an enable followed by a disable at the same skill level feeds opposite
		// ratios to the same modifiers.
		float damageRatio = enable ? GetBonusDamage(skillLevel) : -GetBonusDamage(skillLevel);
		float critRatio = enable ? GetCritBonus(skillLevel) : -GetCritBonus(skillLevel);
		Debug.Log(enable ? "enable fury" : "disable fury");
		Debug.Log("before fury");
		currentStats.LogDamage();
		currentStats.LogCrit();
		currentStats.minAttack.ModifyPercentage(damageRatio);
		currentStats.maxAttack.ModifyPercentage(damageRatio);
		currentStats.criticalChance.Modify(critRatio, critRatio);
		Debug.Log("after fury");
		currentStats.LogDamage();
		currentStats.LogCrit();
		furyFX.SetActive(enable);
		chargeCountText.text = chargeCount.ToString();
	}

	public float GetBonusDamage(int skillLevel) {
		return percentageBonusDamages[skillLevel];
	}

	public float GetCritBonus(int skillLevel) {
		return critBonuses[skillLevel];
	}

	public float GetLifeStealBonus(int skillLevel) {
		return lifeStealBonuses[skillLevel];
	}

}
