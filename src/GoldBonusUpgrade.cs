/*
 * Builds the shop texts for the gold-drop party upgrade. The before and after lines look up the
 * current or next level's bonus fraction and show it as a percentage, and the description carries
 * the current and maximum level.
 */
using UnityEngine;

public class GoldBonusUpgrade : UpgradeItem {
	public override string GetUpgradeType() {
		return GameContants.PartyUpgrade.GoldBonus.Value;
	}

	public override string GetAfterValue() {
		var nextLevel = (int) GetNextLevel();
		// The {0:0.00} format keeps two decimals, so a fraction of 0.1 is shown as "10.00%".
		var bonusPercentage = GameContants.GetGoldBonusValue(nextLevel) * 100;
		var bonusPercentageFromVideo = GameContants.GetGoldBonusFromVideoRewardValue(nextLevel);
		return string.Format("Increase gold drop by {0:0.00}%", bonusPercentage);
	}

	public override string GetBeforeValue() {
		var currentLevel = (int) GetCurrentLevel();
		var bonusPercentage = GameContants.GetGoldBonusValue(currentLevel) * 100;
		var bonusPercentageFromVideo = GameContants.GetGoldBonusFromVideoRewardValue(currentLevel);
		return string.Format("Increase gold drop by {0:0.00}% ", bonusPercentage);
	}


	public override string GetDescription() {
		return string.Format("Bonus Gold\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
	} 
}
