/*
 * Builds the shop texts for the Gold Factory upgrade. Each line shows the gold made per minute and
 * the storage cap for the current or next level, both formatted through
 * GameContants.NumberToString, and the description carries the level.
 */
using UnityEngine;

public class OfflineGoldBonus : UpgradeItem {
	public override string GetUpgradeType() {
		return GameContants.PartyUpgrade.OfflineGoldBonus.Value;
	}

	public override string GetAfterValue() {
		// The rate and the cap are both read for the same level, so the two numbers always
		// describe one level together.
		var addedBonus = GameContants.GetOfflineGoldBonusValue((int) GetNextLevel());
		var updatedLimit = GameContants.GetGoldFactoryLimit((int) GetNextLevel());
		
		return string.Format("Gold Factory generates\n{0} gold / 1 min\n(Maximum {1} gold)", 
			GameContants.NumberToString(addedBonus),
			GameContants.NumberToString(updatedLimit));
	}

	public override string GetBeforeValue() {
		var addedBonus = GameContants.GetOfflineGoldBonusValue((int) GetCurrentLevel());
		var updatedLimit = GameContants.GetGoldFactoryLimit((int) GetCurrentLevel());
		
		return string.Format("Gold Factory generates\n{0} gold / 1 min\n(Maximum {1} gold)", 
			GameContants.NumberToString(addedBonus),
			GameContants.NumberToString(updatedLimit));
	}


	public override string GetDescription() {
		return string.Format("Gold Factory\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
	}
}
