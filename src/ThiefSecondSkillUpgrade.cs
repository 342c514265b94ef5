/*
 * Describes the Thief's second skill upgrade, whose before and after texts list the flat min and
 * max double-strike bonus and the percentage bonus, read from the Thief's arrays at the current
 * and next skill level.
 */
using UnityEngine;

public class ThiefSecondSkillUpgrade : HeroSkillUpgrade {
	public override string GetHeroClass() {
		return GameContants.HeroClass.Thief.Value;
	}

	public override string GetSkillDescription() {
		return "After landing 3 attacks, Thief's next one strike twice";
	}

	public override string GetSkillBeforeValue () {
		Thief thief = this.GetHero() as Thief;
		if (thief != null) {
			int currentLevel = this.GetCurrentSkillLevel ();
			float minDamage = 0,maxDamage = 0,percentage = 0;
			// Level 0 leaves all three values at zero; level n reads index n - 1, so level 2 reads
			// the second entry of each array, which must have at least n entries.
			if (currentLevel > 0) {
				minDamage = thief.flatMinDoubleStrikeBonus [currentLevel - 1];
				maxDamage = thief.flatMaxDoubleStrikeBonus [currentLevel - 1];
				percentage = thief.percentageDoubleStrikeBonus [currentLevel - 1];
			}
			return string.Format ("Double strik bonus damage between {0}~{1} + {2}% of maximum damage", minDamage, maxDamage, percentage);
		}
		// Reached when the hero is not a Thief, since the as cast then yields null.
		return string.Empty;

	}

	public override string GetSkillAfterValue () {
		Thief thief = this.GetHero() as Thief;
		if (thief != null) {
			int nextLevel = this.GetNextSkillLevel ();
			float minDamage = 0,maxDamage = 0,percentage = 0;
			// Same indexing as the before value: the next level n reads entry n - 1, and a next
			// level of 0 shows zeros.
			if (nextLevel > 0) {
				minDamage = thief.flatMinDoubleStrikeBonus [nextLevel - 1];
				maxDamage = thief.flatMaxDoubleStrikeBonus [nextLevel - 1];
				percentage = thief.percentageDoubleStrikeBonus [nextLevel - 1];
			}
			return string.Format ("Double strik bonus damage between {0}~{1} + {2}% of maximum damage", minDamage, maxDamage, percentage);
		}
		return string.Empty;
	}

}
