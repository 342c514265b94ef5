/*
 * Describes the Thief's first skill upgrade, tying it to the Thief hero class and reporting the
 * second attack's damage range at a skill level. Each value method casts the hero to Thief, asks
 * it for min and max damage, and formats both inside an orange rich-text tag.
 */
using UnityEngine;

public class ThiefFirstSkillUpgrade : HeroSkillUpgrade {
	public override string GetHeroClass() {
		return GameContants.HeroClass.Thief.Value;
	}

	public override string GetSkillDescription() {
		return "Thief has 35% to attack twice";
	}

	public override string GetSkillBeforeValue () {
		Thief thief = this.GetHero() as Thief;
		int currentLevel = this.GetCurrentSkillLevel ();
		float minDamage = thief.GetMinDoubleStrikeDamage (currentLevel);
		float maxDamage = thief.GetMaxDoubleStrikeDamage (currentLevel);

		return string.Format ("Second attack damage:\n<color=#F88905>{0} ~ {1}</color>", GameContants.NumberToString(minDamage), GameContants.NumberToString(maxDamage));
	}

	/// <summary>
	/// Mirrors the before value but uses GetNextSkillLevel, so the two texts show the range now and
	/// after upgrading.
	/// </summary>
	public override string GetSkillAfterValue () {
		Thief thief = this.GetHero() as Thief;
		int nextLevel = this.GetNextSkillLevel ();
		float minDamage = thief.GetMinDoubleStrikeDamage (nextLevel);
		float maxDamage = thief.GetMaxDoubleStrikeDamage (nextLevel);

		return string.Format ("Second attack damage:\n<color=#F88905>{0} ~ {1}</color>", GameContants.NumberToString(minDamage), GameContants.NumberToString(maxDamage));
	}

}
