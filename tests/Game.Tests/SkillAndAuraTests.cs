/*
 * Builds a minimal thief prefab, a skill list and an aura manager in code, then checks the thief's
 * second skill and the aura lookup against the save from the "first" data folder. A final test
 * plays into the knight's first run and hits a templar shield twice in one step. Each test sets
 * its data folder before starting, and the play test undoes its environment change and resets the
 * engine in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// A hero skill entry read as the skill panels read it, and AuraManager's lookup of a class's aura.
public class SkillAndAuraTests : TestData
{
	static readonly string Thief = GameContants.HeroClass.Thief.Value;

	[Fact]
	public void ThiefSkillLevelsAndValuesFollowTheSave()
	{
		TestData.UseDataFolder("first");
		GameDataManager data = TestData.Start();
		NewSavedGame game = data.GetNewSavedGame();

		// The hero prefab, inactive as a prefab asset; Fill gives it the parts a prefab holds.
		GameObject thiefPrefab = new GameObject("Thief");
		thiefPrefab.SetActive(false);
		thiefPrefab.AddComponent<PassiveHealthRegen>();
		// Each of the three lists holds per-level values indexed from 0: level 1 uses 1, 10 and 5,
		// and level 2 uses 2, 20 and 10.
		Thief thief = thiefPrefab.AddComponent<Thief>();
		thief.heroClass = Thief;
		thief.flatMinDoubleStrikeBonus = new List<float> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		thief.flatMaxDoubleStrikeBonus = new List<float> { 10, 20, 30, 40, 50, 60, 70, 80, 90 };
		thief.percentageDoubleStrikeBonus = new List<float> { 5, 10, 15, 20, 25, 30, 35, 40, 45 };
		// Fill runs before the prefab is registered with the resource manager.
		Engine.Fill(thiefPrefab);
		GameResource resource = new GameObject("ThiefResource").AddComponent<GameResource>();
		resource.key = Thief;
		resource.prefab = thiefPrefab;
		new GameObject("GameResourceManager").AddComponent<GameResourceManager>().heroPrefabs = new List<GameResource> { resource };

		HeroSkillUpgrade secondSkill = new GameObject("ThiefSecondSkill").AddComponent<ThiefSecondSkillUpgrade>();
		secondSkill.skillIndex = 1;
		HeroSkillUpgradeList thiefSkills = new GameObject("ThiefSkills").AddComponent<HeroSkillUpgradeList>();
		// Index 0 is null, so GetSkillUpgrade(1) must return the second skill itself.
		thiefSkills.heroSkillUpgrades = new List<HeroSkillUpgrade> { null, secondSkill };
		// The thief's list sits at index 1, so looking it up by class skips the null entry.
		data.heroSkillUpgradeLists = new List<HeroSkillUpgradeList> { null, thiefSkills };

		HeroSkillUpgrade skill = data.GetHeroSkillUpgrade(Thief).GetSkillUpgrade(1);
		Assert.Same(secondSkill, skill);
		Assert.Equal(0, skill.GetCurrentSkillLevel());
		Assert.Equal(2, skill.GetNextHeroLevel());
		Assert.True(skill.CanLevelUp());
		// At level 0 the before text shows zeros and the after text shows each list's first entry;
		// after one level both move up one index, to 1~10 + 5% and 2~20 + 10%.
		Assert.Equal("Double strik bonus damage between 0~0 + 0% of maximum damage", skill.GetSkillBeforeValue());
		Assert.Equal("Double strik bonus damage between 1~10 + 5% of maximum damage", skill.GetSkillAfterValue());

		// A lesson running, then finished, then claimed.
		game.StartLearnSkill(Thief, 1, 60);
		Assert.NotNull(skill.GetLearningSkillProcess());
		// Leveling up is blocked while a lesson is running and while a finished lesson is
		// unclaimed.
		Assert.False(skill.CanLevelUp());
		game.FinishLearningSkill(skill.GetLearningSkillProcess());
		Assert.NotNull(skill.GetFinishedLearningSkillProcess());
		Assert.False(skill.CanLevelUp());
		game.LevelUpHeroSkill(Thief, 1);
		Assert.True(skill.CanLevelUp());
		Assert.Equal(1, skill.GetCurrentSkillLevel());
		// Only skill 1 changed; skill 0 stays at 0.
		Assert.Equal(0, game.GetHeroSkillLevel(Thief, 0));
		Assert.Equal("Double strik bonus damage between 1~10 + 5% of maximum damage", skill.GetSkillBeforeValue());
		Assert.Equal("Double strik bonus damage between 2~20 + 10% of maximum damage", skill.GetSkillAfterValue());

		// A skill level of max minus one already counts as max, and the next hero level then
		// equals the max.
		game.heroSkillUpgrades[Thief][1] = GameContants.GetMaxHeroSkillLevel() - 1;
		Assert.True(skill.IsLevelMax());
		Assert.False(skill.CanLevelUp());
		Assert.Equal(GameContants.GetMaxHeroSkillLevel(), skill.GetNextHeroLevel());
	}

	[Fact]
	public void AuraManagerGivesTheAuraOfTheClass()
	{
		TestData.UseDataFolder("first");
		GameDataManager data = TestData.Start();
		// Universe 3 is set before the aura is created.
		data.GetNewSavedGame().currentUniverse = 3;

		AuraManager auras = new GameObject("AuraManager").AddComponent<AuraManager>();
		ObjectDictionary universeAura = new ObjectDictionary();
		universeAura.values = new List<ObjectKvp> {
			new ObjectKvp(GameContants.HeroClass.Knight.Value, AuraPrefab("KnightAura")),
			new ObjectKvp(Thief, AuraPrefab("ThiefAura"))
		};
		// The private dictionary is set by reflection, since the test gives the manager its
		// prefabs without a scene.
		typeof(AuraManager).GetField("universeAura", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(auras, universeAura);

		SpriteRenderer thiefSprite = new GameObject("ThiefSprite").AddComponent<SpriteRenderer>();
		UniverseAura aura = AuraManager.Instance.CreateAura(thiefSprite, Thief);

		Assert.StartsWith("ThiefAura", aura.name);
		Assert.Same(thiefSprite.transform, aura.transform.parent);
		// The prefab is inactive, yet the created aura is active, named from the thief's prefab
		// and parented to the sprite.
		Assert.True(aura.gameObject.activeSelf);
	}

	[Fact]
	public void ATemplarShieldHitTwiceAtOnceReflectsOnceAndGivesItsReductionBackOnce()
	{
		TestData.UseDataFolder("first");
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		try
		{
			// the knight's first run, paused: no turn goes on
			Assert.True(Player.Start("Main"));
			foreach (string line in new[] { "wait 6", "click Skip", "tap Knight(Clone)", "call HirePanel.Hire", "wait 1",
				"call PartyScreen.OpenPromptPlayPanel", "wait 1", "call DungeonFloorPanel.Go", "wait 6", "click Skip",
				"call GameplayScreen.ShowPausePanel" })
			{
				Assert.True(Player.Execute(line, new StringWriter()));
			}
			Hero knight = GameplayManager.Instance.heroes[0];
			Monster monster = GameplayManager.Instance.monsters[0];
			// Baseline values, taken while the run is paused.
			float reduction = knight.currentStats.damageReduction.Max;
			float health = monster.currentStats.health.Current;
			TemplarShield shield = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Heroes/TemplarShield").GetComponent<TemplarShield>());
			shield.SetDamageReductionBonus(10);
			shield.SetReflectDamageBonus(5);
			knight.AddAfterGotAttackedPassive(shield);
			// Adding the passive applies its 10 reduction at once.
			Assert.Equal(reduction + 10, knight.currentStats.damageReduction.Max);

			knight.OnGetAttacked(monster, 1);
			// Two hits before any time passes; after half a second the reduction returns to the
			// baseline once and the monster loses a single reflected 5.
			knight.OnGetAttacked(monster, 1);
			Engine.Run(0.5f);
			Assert.Equal(reduction, knight.currentStats.damageReduction.Max);
			Assert.Equal(health - 5, monster.currentStats.health.Current);
			Assert.False(shield.CanCast());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			// Restored even when an assertion fails, so later tests do not inherit offline mode or
			// this engine state.
			Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
			Engine.Reset();
		}
	}

	static GameObject AuraPrefab(string name)
	{
		GameObject prefab = new GameObject(name);
		// Inactive like a prefab asset, so the aura test's activeSelf check shows CreateAura
		// activating its copy.
		prefab.SetActive(false);
		prefab.AddComponent<UniverseAura>();
		Engine.Fill(prefab);
		return prefab;
	}
}
