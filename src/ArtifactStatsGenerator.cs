/*
 * Turns the artifacts in the saved game into one combined Stats bonus. Each artifact carries four
 * unlock flags, and each set flag adds a fixed bonus group built on a fresh based Stats and merged
 * with Add. GetArtifactStatsString describes the same four groups from the same constants, so
 * changing a constant changes both the effect and its text.
 */
using System.Linq;
using UnityEngine;

public class ArtifactStatsGenerator
{
	private static readonly int attackBonus = 10;
	private static readonly int lifeStealBonus = 1;
	private static readonly int healthBonus = 10;
	private static readonly int healthRegenBonus = 10;
	private static readonly int critBonus = 2;
	private static readonly int critDamageBonus = 15;
	private static readonly int goldBonus = 10;
	private static readonly int speedBonus = 10;

	public static Stats GenerateStats() {
		var baseStats = Stats.CreateBasedStats();
		var allArtifact = GameDataManager.Instance.GetNewSavedGame().GetAllArtifact();
		// Every artifact's unlock list must have at least four entries. Bonuses stack once per
		// artifact with that flag set, so two artifacts with the first flag add the attack group
		// twice.
		foreach (var item in allArtifact)
		{ 
			var unlockList = item.Value;
			// first effect
			if (unlockList[0])
			{
				baseStats = ApplyFirstStats(baseStats);
			}
			if (unlockList[1])
			{
				baseStats = ApplySecondStats(baseStats);
			}
			if (unlockList[2])
			{
				baseStats = ApplyThirdStats(baseStats);
			}
			if (unlockList[3])
			{
				baseStats = ApplyForthStats(baseStats);
			}
		}
		return baseStats;
	}

	public static Stats ApplyFirstStats(Stats stats)
	{
		// Each Apply method fills a separate based Stats and adds it into the one passed in, which
		// is returned so the calls can be chained.
		var additionalStats = Stats.CreateBasedStats();
		additionalStats.minAttack.ModifyPercentage(attackBonus); 
		additionalStats.maxAttack.ModifyPercentage(attackBonus); 
		additionalStats.lifeSteal.Modify(lifeStealBonus, lifeStealBonus);
		stats.Add(additionalStats);
		return stats;
	}

	public static Stats ApplySecondStats(Stats stats)
	{
		var additionalStats = Stats.CreateBasedStats();
		additionalStats.health.ModifyPercentage(healthBonus); 
		additionalStats.healthRegen.Modify(healthRegenBonus, healthRegenBonus);
		stats.Add(additionalStats);
		return stats;
	}

	public static Stats ApplyThirdStats(Stats stats)
	{
		var additionalStats = Stats.CreateBasedStats();
		additionalStats.criticalChance.Modify(critBonus, critBonus);
		additionalStats.criticalDamage.Modify(critDamageBonus, critDamageBonus);
		stats.Add(additionalStats);
		return stats;
	}
	public static Stats ApplyForthStats(Stats stats)
	{
		var additionalStats = Stats.CreateBasedStats();
		additionalStats.goldBonus.Modify(goldBonus, goldBonus);
		additionalStats.gameSpeedBonus.Modify(speedBonus, speedBonus);
		stats.Add(additionalStats);
		return stats;
	}

	public static string GetArtifactStatsString(int index, bool unlock)
	{
		string value = string.Empty;
		if (index == 0)
		{
			value = string.Format("attack damage +{0}%\nlife steal +{1}%", attackBonus, lifeStealBonus);
		}
		if (index == 1)
		{
			value = string.Format("max health +{0}%\nhealth regen +{1}", healthBonus, healthRegenBonus);
		}
		if (index == 2)
		{
			value = string.Format("critical chance +{0}%\ncritical damage +{1}%", critBonus, critDamageBonus);
		}
		if (index == 3)
		{
			value = string.Format("bonus gold +{0}%\ngame speed +{1}%", goldBonus, speedBonus);
		}
		if (!unlock)
		{
			// Locked entries keep their line layout but hide every other character as '?', so
			// "ab\ncd" becomes "??\n??"; an index outside 0 to 3 yields an empty string.
			value = new string(value.Select(r => r.Equals('\n') ? '\n' : '?').ToArray());
		}
		return value;
	}
}
