/// <summary>
/// Describes the critical-chance mastery upgrade for display: it returns its GameContants type key,
/// formats the bonus at the current and at the next level as whole-number percentages, and shows
/// current and maximum level.
/// </summary>
public class CriticalUpgrade : UpgradeItem {

	public override string GetUpgradeType() {
		return GameContants.MasteryUpgrade.CriticalChance.Value;
	}

	public override string GetAfterValue() {
		double value = GameContants.GetCriticalUpgradeValue (this.GetNextLevel ());
		return string.Format ("+ {0}% Critical chance",value.ToString("0"));
	}

	public override string GetBeforeValue() {
		double value = GameContants.GetCriticalUpgradeValue (this.GetCurrentLevel ());
		return string.Format ("+ {0}% Critical chance",value.ToString("0"));
	}

	public override string GetDescription() {
		return string.Format ("Increase Critical Chance (LV.{0}/{1})", this.GetCurrentLevel (), this.GetMaxLevel ());
	}
}
