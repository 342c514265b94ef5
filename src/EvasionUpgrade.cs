/// <summary>
/// Builds the evasion mastery upgrade's display text from GameContants.GetEvasionUpgrade at the
/// current and next level, each rounded to a whole percent, plus its type key and a current/max
/// level description.
/// </summary>
public class EvasionUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.Evasion.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetEvasionUpgrade (this.GetNextLevel ());
		return string.Format ("+ {0}% Evasion",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetEvasionUpgrade (this.GetCurrentLevel ());
		return string.Format ("+ {0}% Evasion",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Evasion (LV.{0}/{1})", this.GetCurrentLevel (), this.GetMaxLevel ());
	}
}
