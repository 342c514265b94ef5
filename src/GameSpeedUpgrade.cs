/*
 * Builds the shop texts for the game-speed party upgrade. The current or next level's speed
 * fraction is shown as a two-decimal percentage, and the description shows the current and maximum
 * level.
 */
using UnityEngine;

public class GameSpeedUpgrade : UpgradeItem {
	public override string GetUpgradeType() {
		return GameContants.PartyUpgrade.GameSpeed.Value;
	}

	public override string GetAfterValue() {
		// A fraction of 0.25 becomes 25 and prints as "25.00%".
		var bonusPercentage= GameContants.GetGameSpeedValue((int) GetNextLevel()) * 100;
		return string.Format("Increase game speed by {0}%", bonusPercentage.ToString("0.00"));
	}

	public override string GetBeforeValue() {
		var bonusPercentage= GameContants.GetGameSpeedValue((int) GetCurrentLevel()) * 100;
		return string.Format("Increase game speed by {0}%", bonusPercentage.ToString("0.00"));
	}


	public override string GetDescription() {
		return string.Format("The fastest man alive\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
	}
}
