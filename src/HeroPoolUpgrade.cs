/*
 * Builds the shop texts for the hero-pool party upgrade. They state how many heroes the merchant
 * offers at the current or next level, with the noun made singular or plural.
 */
using UnityEngine;

public class HeroPoolUpgrade : UpgradeItem {
	public override string GetUpgradeType() {
		return GameContants.PartyUpgrade.HeroPool.Value;
	}

	public override string GetAfterValue() {
		var pool = GameContants.GetHeroPoolValue((int) GetNextLevel());
		// Only counts above 1 take the plural: 3 reads "3 Heroes", while 1 (or 0) reads "Hero".
		return "Merchant attracts\n" + pool + (pool > 1 ? " Heroes" : " Hero") + " for hiring";
	}

	public override string GetBeforeValue() {
		var pool = GameContants.GetHeroPoolValue((int) GetCurrentLevel());
		return "Merchant attracts\n" + pool + (pool > 1 ? " Heroes" : " Hero") + " for hiring";
	}


	public override string GetDescription() {
		return string.Format("Merchant's attraction\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
	} 
}
