/// <summary>
/// Reports the HP-regeneration mastery upgrade: its type key, the flat per-turn regen at the
/// current and next level rounded with the "0" format (a value of 12.6 shows as 13), and a level
/// out of maximum.
/// </summary>
public class HpRegenUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.HpRegen.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetHpRegenUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0} HP Regen/turn",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetHpRegenUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0} HP Regen/turn",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase HP Regen/turn (Lv.{0}/{1})", this.GetCurrentLevel (), this.GetMaxLevel ());
	}
}
