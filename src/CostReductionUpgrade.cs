/*
 * Builds the shop texts for the cost-reduction party upgrade. The before and after lines turn the
 * current or next level's reduction fraction into a percentage with two decimals, and the
 * description shows the current and maximum level.
 */
using UnityEngine;

public class CostReductionUpgrade : UpgradeItem {
	public override string GetUpgradeType() {
		return GameContants.PartyUpgrade.CostReductionBonus.Value;
	}

	public override string GetAfterValue() {
		// The level is cast to int for the lookup, and the fraction is scaled by 100, so 0.05
		// prints as "5.00%".
		var reductionPercentage = GameContants.GetCostRecudtionValue((int) GetNextLevel()) * 100;
		var flatCostReduction = GameContants.GetFlatCostRecudtionValue((int) GetNextLevel());
		return string.Format("Reduce hire, upgrade hero and chest cost by {0}%", reductionPercentage.ToString("0.00"));
	}

	public override string GetBeforeValue() {
		var reductionPercentage = GameContants.GetCostRecudtionValue((int) GetCurrentLevel()) * 100;
		var flatCostReduction = GameContants.GetFlatCostRecudtionValue((int) GetCurrentLevel());
		return string.Format("Reduce hire, upgrade hero and chest cost by {0}%", reductionPercentage.ToString("0.00"));
	}


	public override string GetDescription() {
		return string.Format("Bargain\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
	}
}
