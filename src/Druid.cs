/*
 * Druid hero that summons a DruidProtector on every third charge while it has no living protector
 * of its own. The protector's health and attack are percentages of the druid's maximum stats at
 * the current skill level. Summoning cuts the druid's attack by sacrificedDamage percent, and the
 * protector calls back through DruidProtectorListener when it dies so the druid can restore that
 * percentage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Druid : Hero, DruidProtector.DruidProtectorListener {

	[SerializeField]
	private List<float> protectorHpRatios;
	[SerializeField]
	private List<float> protectorDamageRatios;
	[SerializeField]
	private DruidProtector protectorPrefab;

	private DruidProtector druidProtector; 

	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;
	private int chargeCount;
	private int chargeCountMax;

	private int sacrificedDamage = 35;

	public override void Init(int level, Stats additionalStats) {
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Druid.Value;
		chargeCount = 0;
		chargeCountMax = 3;
		chargeGameObject.SetActive(false);
		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
		chargeCountText.text = chargeCount.ToString();
	}

	public override void OnMovedToNewDungeon() {
		base.OnMovedToNewDungeon();
	}


	public override void OnArrivedToNewDungeon() {
		base.OnArrivedToNewDungeon();
	}

	public override void OnDie() {
		base.OnDie();
	}

	public void IncreseChargeCount() {
		// Only the most recently summoned protector is checked, and no charge builds while it
		// lives.
		if (HasProtector()) {
			return;
		}
		chargeCount++;
		// The counter resets before CreateProtector runs, so a summon refused at the cap still
		// spends the three charges.
		if (chargeCount >= chargeCountMax) {
			chargeCount = 0;
			CreateProtector();
		}
		chargeCountText.text = chargeCount.ToString();
	}

	public void CreateProtector() {
		var protectorList = GameplayManager.Instance.heroes;
		// Counts living protectors in GameplayManager's heroes list by exact type; at two or more,
		// nothing is summoned.
		var currentLiveProtector = protectorList.Count(protector => protector.GetType().Equals(typeof(DruidProtector)) && !protector.IsDead());
		if (currentLiveProtector >= 2) {
			return;
		}
		float hp = currentStats.health.Max*protectorHpRatios[skillLevel]/100;
		float minDamage = currentStats.minAttack.Max*protectorDamageRatios[skillLevel]/100;
		float maxDamage = currentStats.maxAttack.Max*protectorDamageRatios[skillLevel]/100;
		// A second live protector keeps only 35 percent of its damage: 200 max attack at a 50
		// percent ratio gives 100, then 35.
		if (currentLiveProtector == 1) {
			minDamage -= minDamage*0.65f;
			maxDamage -= maxDamage*0.65f;
		}
		Debug.Log("hp: " + hp);
		var stats = Stats.CreateBasedStats();
		stats.health.Set(hp, hp);
		stats.minAttack.Set(minDamage, minDamage);
		stats.maxAttack.Set(maxDamage, maxDamage);
		Debug.Log("protector stat");
		stats.Log();
		druidProtector = GameObject.Instantiate(protectorPrefab);
		druidProtector.Init(level, stats);
		AuraManager.Instance.CreateAura(druidProtector, GameContants.HeroClass.DruidProtector.Value);
		// The listener is registered before the protector is handed to GameplayManager, so its
		// death can reach OnProtectorDisappeared and restore the sacrificed attack.
		druidProtector.SetDruidProtectorListener(this);
		currentStats.minAttack.ModifyPercentage(-sacrificedDamage);
		currentStats.maxAttack.ModifyPercentage(-sacrificedDamage);
		Debug.Log(string.Format("damage:{0}~{1}",currentStats.minAttack.Max,currentStats.maxAttack.Max));
		GameplayManager.Instance.AddSummonUnit(druidProtector);
	}

	public bool HasProtector() {
		if (druidProtector == null) {
			return false;
		}
		return !druidProtector.IsDead();
	}

	public Stats GetProtectorStats(int skillLevel) {
		// Same formula as CreateProtector but without the second-protector reduction; it creates
		// no unit.
		float hp = currentStats.health.Max * protectorHpRatios[skillLevel]/100;
		float minDamage = currentStats.minAttack.Max * protectorDamageRatios[skillLevel]/100;
		float maxDamage = currentStats.maxAttack.Max * protectorDamageRatios[skillLevel]/100;
		Debug.Log("hp: " + hp);
		var stats = Stats.CreateBasedStats();
		stats.health.Set(hp, hp);
		stats.minAttack.Set(minDamage, minDamage);
		stats.maxAttack.Set(maxDamage, maxDamage);
		return stats;
	}

	public int GetSacrificedDamage() {
		return sacrificedDamage;
	}

	void DruidProtector.DruidProtectorListener.OnProtectorDisappeared()
	{
		currentStats.minAttack.ModifyPercentage(sacrificedDamage);
		currentStats.maxAttack.ModifyPercentage(sacrificedDamage);
		Debug.Log(string.Format("damage:{0}~{1}",currentStats.minAttack.Max,currentStats.maxAttack.Max));
	}
}
