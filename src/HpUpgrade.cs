/// <summary>
/// Shows the max-HP mastery upgrade as a flat HP bonus at the current and next level, rounded to
/// whole numbers; unlike the percentage upgrades, its description gives only the current level,
/// without a maximum.
/// </summary>
public class HpUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.MaxHp.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetHpUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0} HP",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetHpUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0} HP",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase max HP (Lv.{0})", this.GetCurrentLevel ());
	}
}
