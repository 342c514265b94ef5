/// <summary>
/// Gives the damage-reduction mastery upgrade its type key and display strings; the before and
/// after texts feed the current and the next level into the same GameContants formula, each rounded
/// to a whole percent.
/// </summary>
public class DamageReductionUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.DamageReduction.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetDamageReductionUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0}% Damage Reduction",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetDamageReductionUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0}% Damage Reduction",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Damage Reduction (LV.{0}/{1})", this.GetCurrentLevel (), this.GetMaxLevel ());
	}
}
