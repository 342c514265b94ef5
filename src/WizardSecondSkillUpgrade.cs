/*
 * Ties the Wizard's second skill upgrade to the Wizard hero class.
 */
using UnityEngine;

public class WizardSecondSkillUpgrade : HeroSkillUpgrade {
	public override string GetHeroClass() {
		return GameContants.HeroClass.Wizard.Value;
	}
}
