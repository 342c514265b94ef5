/// <summary>
/// Turns the magical-damage mastery upgrade into display text: GetMagicalDamageUpgradeValue is
/// evaluated at the current and next level, and the one rounded result fills both ends of the "min
/// ~ max" text; the description carries only the current level.
/// </summary>
public class MagicalDamageUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.MagicalDamage.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetMagicalDamageUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0} ~ {1} Magical Damage",value.ToString("0"),value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetMagicalDamageUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0} ~ {1} Magical Damage",value.ToString("0"),value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Magical Damage (LV.{0})", this.GetCurrentLevel ());
	}
}
