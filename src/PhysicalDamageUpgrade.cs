/// <summary>
/// Turns the physical-damage mastery upgrade into display text: GetPhysicalDamageUpgradeValue is
/// evaluated at the current and next level, and the one rounded result fills both ends of the "min
/// ~ max" text; the description shows only the current level, no maximum.
/// </summary>
public class PhysicalDamageUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.PhysicalDamage.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetPhysicalDamageUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0} ~ {1} Physical Damage",value.ToString("0"),value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetPhysicalDamageUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0} ~ {1} Physical Damage",value.ToString("0"),value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Physical Damage (LV.{0})", this.GetCurrentLevel ());
	}
}
