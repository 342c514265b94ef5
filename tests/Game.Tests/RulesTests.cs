using System;
using UnityEngine;
using Xunit;
using Attribute = Elvavel.Attribute;

// The project's own rules that the jobs rest on: unit stats by type and level, the critical roll,
// and Elvavel's attribute arithmetic.
public class RulesTests : SceneTest
{
	public RulesTests() : base("rules-", offline: false, quiet: false, dataSubfolder: null, dataDirMayBeMissing: true) { }

	// The main scene, offline, on this test's data folder.
	void StartMain()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Assert.True(Player.Start("Main"));
		Engine.Run(1f);
	}

	[Fact]
	public void StatsFollowTheUnitTypeLevelAndUniverse()
	{
		StartMain();
		GameDataManager.Instance.GetNewSavedGame().currentUniverse = 1;

		// hero: 44 * 10^1.3 * 1^0.3 + 44 * 8
		Stats knight = UnitStatsGenerator.GetStatsForUnit(GameContants.HeroClass.Knight.Value, 10);
		Assert.Equal(44 * Math.Pow(10, 1.3) + 352, knight.health.Max, 0);
		Assert.Equal(50f, knight.criticalDamage.Max);
		// a weak melee monster of level 1: 16.5 + 2 * 16.5
		Stats monster = UnitStatsGenerator.GetStatsForUnit(GameContants.MonsterType.MeleeWeak.Value, 1);
		Assert.Equal(49.5f, monster.health.Max, 0);
		// an unknown type keeps the base stats
		Assert.Equal(Stats.CreateBasedStats().health.Max, UnitStatsGenerator.GetStatsForUnit("NOBODY", 5).health.Max);

		// a hero starts full, at its health raised once by an artifact's +10%
		GameDataManager.Instance.GetNewSavedGame().UnlockArtifact(GameContants.GetBossList()[0], 1);
		Hero raised = UnityEngine.Object.Instantiate(GameDataManager.Instance.GetHeroPrefab(GameContants.HeroClass.Thief.Value));
		raised.Init(10, new Stats());
		Attribute health = UnitStatsGenerator.GetStatsForUnit(GameContants.HeroClass.Thief.Value, 10).health;
		health.ModifyPercentage(10);
		Assert.Equal(health.Max, raised.currentStats.health.Max);
		Assert.Equal(raised.currentStats.health.Max, raised.currentStats.health.Current);
	}

	[Fact]
	public void ACriticalHitAddsItsPercentAndZeroChanceNeverCrits()
	{
		for (int i = 0; i < 50; i++)
		{
			DamageValue never = new DamageValue(200, 0, 50);
			Assert.False(never.IsCrit());
			Assert.Equal(200, never.GetDamage());
		}
		DamageValue always = new DamageValue(200, 100, 50);
		Assert.True(always.IsCrit());
		Assert.Equal(300, always.GetDamage());
		always.SetDamage(40);
		Assert.Equal(60, always.GetDamage());

		// the stats' own crit adds its percent too
		Stats stats = new Stats();
		stats.criticalDamage.Set(50, 50);
		Assert.Equal(300, stats.GetFinalDamageAfterCrit(200));
	}

	[Fact]
	public void AttributesRoundTheBonusUpAndKeepCurrentInRange()
	{
		Attribute a = new Attribute();
		a.Set(10, 10);
		a.ModifyPercentage(15);
		Assert.Equal(12f, a.Max);
		a.Modify(100);
		Assert.Equal(12f, a.Current);
		a.Modify(-50);
		Assert.Equal(0f, a.Current);
		a.Modify(0.5f, 0);
		Assert.True(a.ReachedMin());

		// evasion at its limit of 35, raised by an equipment bonus: current stays within the limited max
		Attribute evasion = Stats.CreateBasedStats().evasionChance;
		evasion.Set(35, 35);
		evasion.Modify(5, 5);
		Assert.Equal(35f, evasion.Max);
		Assert.Equal(35f, evasion.Current);
	}

	[Fact]
	public void DamageReductionCutsAHitButNotAHeal()
	{
		StartMain();
		Unit skeleton = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Monsters/Skeleton").GetComponent<Monster>());
		skeleton.Init(1, new Stats());
		skeleton.currentStats.health.Set(500, 1000);
		skeleton.currentStats.damageReduction.Set(20, 20);

		Assert.Equal(-80, skeleton.ModifyHealth(-100));
		Assert.Equal(420f, skeleton.currentStats.health.Current);
		Assert.Equal(100, skeleton.ModifyHealth(100));
		Assert.Equal(520f, skeleton.currentStats.health.Current);
	}
}
