using UnityEngine;

/// <summary>
/// This is a base for one hero skill entry. Subclasses supply the hero class and the texts, and the
/// level helpers read the saved game through that class and skillIndex. Stored skill levels run
/// from 0 to GetMaxHeroSkillLevel - 1 and are shown one higher.
/// </summary>
public class HeroSkillUpgrade : MonoBehaviour
{
	public Sprite skillIcons;
	public string skillName;
	public int skillIndex;
	// Read only by entries that do not override GetHeroClass.
	public string heroClass;

	private Stats equipmentStats = new Stats();

	public virtual string GetHeroClass()
	{
		return heroClass;
	}

	public virtual string GetSkillDescription()
	{
		return string.Empty;
	}

	public virtual string GetSkillBeforeValue()
	{
		return string.Empty;
	}

	public virtual string GetSkillAfterValue()
	{
		return string.Empty;
	}

	public void SetEquipmentStats(Stats equipmentStats)
	{
		this.equipmentStats = equipmentStats;
	}

	/// <summary>
	/// The shared prefab is initialised at the saved hero level with the equipment stats, as the
	/// hero panels do.
	/// </summary>
	public Hero GetHero()
	{
		Hero hero = GameDataManager.Instance.GetHeroPrefab(GetHeroClass());
		hero.Init(GameDataManager.Instance.GetNewSavedGame().GetHeroLevel(GetHeroClass()), equipmentStats);
		return hero;
	}

	public int GetCurrentSkillLevel()
	{
		return GameDataManager.Instance.GetNewSavedGame().GetHeroSkillLevel(GetHeroClass(), skillIndex);
	}

	/// <summary>
	/// At the last level the next level stays at the last level.
	/// </summary>
	public int GetNextSkillLevel()
	{
		return Mathf.Clamp(GetCurrentSkillLevel() + 1, 1, GameContants.GetMaxHeroSkillLevel() - 1);
	}

	/// <summary>
	/// The next level as shown to the player.
	/// </summary>
	public int GetNextHeroLevel()
	{
		return GetNextSkillLevel() + 1;
	}

	public bool IsLevelMax()
	{
		return GetCurrentSkillLevel() >= GameContants.GetMaxHeroSkillLevel() - 1;
	}

	/// <summary>
	/// A skill can be learned when it is below the last level and no lesson of it is running or
	/// waiting to be claimed.
	/// </summary>
	public bool CanLevelUp()
	{
		return !IsLevelMax() && GetLearningSkillProcess() == null && GetFinishedLearningSkillProcess() == null;
	}

	public NewSavedGame.LearningSkillProcess GetLearningSkillProcess()
	{
		return GameDataManager.Instance.GetNewSavedGame().GetLearningSkillProcess(GetHeroClass(), skillIndex);
	}

	public NewSavedGame.LearningSkillProcess GetFinishedLearningSkillProcess()
	{
		return GameDataManager.Instance.GetNewSavedGame().GetFinishedLearningSkillProcess(GetHeroClass(), skillIndex);
	}
}
