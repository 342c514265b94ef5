/*
 * Describes the Wizard's first skill upgrade, the arcane-charge skill, for the Wizard hero class.
 * The before and after texts ask the Wizard for the min and max bonus damage per charge at the
 * current and next skill level and show them in a blue rich-text tag.
 */
using UnityEngine;

public class WizardFirstSkillUpgrade : HeroSkillUpgrade {
	public override string GetHeroClass() {
		return GameContants.HeroClass.Wizard.Value;
	}

	public override string GetSkillDescription() {
		return "Wizard gains an arcane charge whenever allies or monsters attack. Each charge grants wizard bonus damage (Wizard attacks up to 2 targets if there are more than 3 charges, second attack deals less 50% damage)";
	}

	public override string GetSkillBeforeValue () {
		Wizard wizard = this.GetHero() as Wizard;
		int currentLevel = this.GetCurrentSkillLevel ();
		float minDamage = wizard.GetMinBonusDamagePerCharge (currentLevel);
		float maxDamage = wizard.GetMaxBonusDamagePerCharge (currentLevel);

		// The \n puts the range on its own line under the label, and NumberToString formats each
		// float before it goes into the color tag.
		return string.Format ("Bonus damage / charge:\n<color=#3398ed>{0} ~ {1}</color>", GameContants.NumberToString(minDamage), GameContants.NumberToString(maxDamage));
	}

	public override string GetSkillAfterValue () {
		Wizard wizard = this.GetHero() as Wizard;
		int nextLevel = this.GetNextSkillLevel ();
		float minDamage = wizard.GetMinBonusDamagePerCharge (nextLevel);
		float maxDamage = wizard.GetMaxBonusDamagePerCharge (nextLevel);

		return string.Format ("Bonus damage / charge:\n<color=#3398ed>{0} ~ {1}</color>", GameContants.NumberToString(minDamage), GameContants.NumberToString(maxDamage));
	}

}
