using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill entries of one hero class, in skill order.
/// </summary>
public class HeroSkillUpgradeList : MonoBehaviour
{
	public List<HeroSkillUpgrade> heroSkillUpgrades;

	public HeroSkillUpgrade GetSkillUpgrade(int index)
	{
		return heroSkillUpgrades[index];
	}
}
