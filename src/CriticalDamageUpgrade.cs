/// <summary>
/// Supplies the text for the critical-damage mastery upgrade: its GameContants type key, the bonus
/// at the current and at the next level rounded to whole percents, and a description showing
/// current and maximum level.
/// </summary>
public class CriticalDamageUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.CriticalDamage.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetCriticalDamageUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0}% Crit. Damage",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetCriticalDamageUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0}% Crit. Damage",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Crit. Damage (LV.{0}/{1})", this.GetCurrentLevel (), this.GetMaxLevel ());
	}
}
