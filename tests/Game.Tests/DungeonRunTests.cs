using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamelogic.Grids;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Dungeon runs from the Main scene as the player starts them: the start from the floor panel with the first
// fight, a seeded run over floors, every hero skill and monster attack kind, the rules of a hit, bosses, game over,
// pause and quit.
public class DungeonRunTests : SceneTest
{
	readonly StringWriter screen = new StringWriter();

	public DungeonRunTests() : base("dungeon-run-") { }

	static GameplayManager Gameplay => GameplayManager.Instance;

	static GameplayScreen Screen => GameManager.Instance.GetCurrentScreen<GameplayScreen>();

	static NewSavedGame Save => GameDataManager.Instance.GetNewSavedGame();

	// Unlike SceneTest's, the lines' output is not checked; it goes to Show.
	new void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.True(Player.Execute(line, screen));
		}
	}

	// The screen, through Play's `show`.
	new string Show()
	{
		screen.GetStringBuilder().Clear();
		Play("show");
		return screen.ToString();
	}

	// The party screen past the merchant's tutorial, seeded, with these heroes at this level hired into the party (in the
	// save, as the hire panel does) and the first fight done.
	void Party(int level, params string[] classes)
	{
		Assert.True(Player.Start("Main"));
		Play("wait 6", "click Skip");
		UnityEngine.Random.InitState(13);
		foreach (string heroClass in classes)
		{
			Save.UnlockHero(heroClass);
			Save.heroLevels[heroClass] = level;
			Save.AssignHeroToPartySlot(heroClass, heroClass);
		}
		Save.FinishTutorial(GameContants.Tutorial.FirstFight.Value);
	}

	// The Start button on a save standing at this floor; the gameplay screen is up after its fade and loading screen.
	void StartAt(int floor)
	{
		Save.SetCurrentFloor(floor);
		Play("call PartyScreen.StartGameButton", "wait 6");
	}

	// The floor the save file holds.
	int SavedFloor()
	{
		return (int) JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "NewSavedGame.json")))["currentFloor"];
	}

	// Dungeon0's monster and mini-boss lists hold only these monsters (the preset is prefab data; each start reloads it).
	static void OnlyMonster(string prefab, string miniBoss = null)
	{
		DungeonPreset preset = Resources.Load<GameObject>("Dungeons/Dungeon0").GetComponent<DungeonPreset>();
		preset.meleeMonsters = new List<Monster> { Resources.Load<GameObject>(prefab).GetComponent<Monster>() };
		preset.miniBosses = new List<Monster> { Resources.Load<GameObject>(miniBoss ?? prefab).GetComponent<Monster>() };
	}

	// Frames until the condition holds (true) or the seconds pass (false).
	static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float time = 0f; time < seconds; time += Time.unscaledDeltaTime)
		{
			if (condition())
			{
				return true;
			}
			Engine.Frame();
		}
		return condition();
	}

	// The numbers a unit shows now: red damage or MISS, green heals.
	static List<TextMesh> Numbers(Unit unit)
	{
		return unit.GetComponentsInChildren<TextMesh>().Where(t => t.name.StartsWith("DamageText")).ToList();
	}

	static bool IsDamage(TextMesh number)
	{
		return number.color.g == 0f && number.text != "MISS";
	}

	static bool IsHeal(TextMesh number)
	{
		return number.color.g > 0f;
	}

	static bool Hit(Unit unit)
	{
		return Numbers(unit).Any(IsDamage);
	}

	[Fact]
	public void TheFloorPanelChargesTheBlockAndAFirstRunOpensOnTheFirstFight()
	{
		Assert.True(Player.Start("Main"));
		Play("wait 6", "click Skip", "tap Knight(Clone)", "call HirePanel.Hire", "wait 1");
		Save.ModifyGold(100);
		Save.SetCurrentFloor(21);
		Play("call PartyScreen.OpenPromptPlayPanel", "wait 1", "call DungeonFloorPanel.Previous");
		string panel = Show();
		Assert.Contains("Floor \"Floor\\n11\"", panel);
		Assert.Contains("\"Go\\n10 golds\"", panel);

		Play("call DungeonFloorPanel.Go", "wait 2");
		Assert.Equal(90, Save.GetGold());
		Assert.Contains("TutorialLoadingScreen(Clone)", Show());

		Play("wait 4");
		string fight = Show();
		Assert.Contains("Floor \"Floor: 11\"", fight);
		Assert.Contains("\"Knight: A monster! Stay behind me.\"", fight);
		Unit knight = Gameplay.heroes.Single(), monster = Gameplay.monsters.Single();
		RectPoint start = knight.cellPosition;
		Assert.False(Gameplay.dungeon.grid[start].walkable);   // the knight's cell is taken
		Play("wait 3");
		Assert.False(Hit(knight) || Hit(monster));   // no turn runs while the knight speaks

		Play("click Next", "click Next", "click Next", "click Next");
		Assert.True(Save.IsTutorialFinish(GameContants.Tutorial.FirstFight.Value));
		Assert.True(RunUntil(() => Hit(knight) || Hit(monster), 20f));
		// the knight stepped toward the monster: the cell it left is free, the one it stands on taken
		Assert.NotEqual(start, knight.cellPosition);
		Assert.True(Gameplay.dungeon.grid[start].walkable);
		Assert.False(Gameplay.dungeon.grid[knight.cellPosition].walkable);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASeededRunClearsFloorsToTheMiniBossAndSavesEach()
	{
		Party(30, "KNIGHT", "PRIEST");
		StartAt(8);
		string start = Show();
		Assert.Contains("Floor \"Floor: 8\"", start);
		Assert.Matches(@"\n1 Priest\(Clone\)_1 \(\d+, \d+\) hp \d+/\d+\n", start);   // the units and their health
		long gold = Save.GetGold();

		// floors 8 and 9: every monster dies and drops gold, the party walks out and the next floor is saved
		Assert.True(RunUntil(() => Save.GetCurrentFloor() == 10, 120f));
		Assert.True(Save.GetGold() > gold);
		Assert.Equal(10, Save.GetMaxReachFloor());
		Assert.Equal(10, SavedFloor());

		// floor 10: one mini-boss, its gold 15 times a floor drop (at least 15 x 20 x sqrt(10))
		Monster miniBoss = Gameplay.monsters.Single();
		Assert.Equal(GameContants.MonsterType.MiniMeleeBoss.Value, miniBoss.monsterType);
		Assert.Contains("BossHp", Show());
		gold = Save.GetGold();
		Assert.True(RunUntil(() => miniBoss.IsDead(), 120f));
		Assert.True(Save.GetGold() - gold >= 15 * 63);
		Assert.True(RunUntil(() => Save.GetCurrentFloor() == 11, 30f));
		string screenText = Show();
		Assert.Contains("Floor \"Floor: 11\"", screenText);
		Assert.Contains("Gold \"" + GameContants.NumberToString(Save.GetGold()) + "\"", screenText);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("KNIGHT")]
	[InlineData("THIEF")]
	[InlineData("PRIEST")]
	[InlineData("ARCHER")]
	[InlineData("WIZARD")]
	[InlineData("BARBARIAN")]
	[InlineData("DRUID")]
	[InlineData("PALADIN")]
	[InlineData("TEMPLAR")]
	[InlineData("NECROMANCER")]
	public void EachHeroClassUsesItsSkill(string heroClass)
	{
		// the wizard's charges come from every attack, so it has company
		Party(30, heroClass == "WIZARD" ? new[] { heroClass, "KNIGHT" } : new[] { heroClass });
		StartAt(9);
		Hero hero = Gameplay.heroes[0];
		float minAttack = hero.currentStats.minAttack.Max;
		Func<bool> skill = heroClass switch
		{
			// the health bonus of its skill level
			"KNIGHT" => () => hero.currentStats.health.Max > UnitStatsGenerator.GetStatsForUnit(heroClass, 30).health.Max,
			// a second strike while the first number still shows
			"THIEF" => () => Gameplay.monsters.Any(m => Numbers(m).Count(IsDamage) >= 2),
			// its heal on the party (nothing else heals here)
			"PRIEST" => () => Numbers(hero).Any(IsHeal),
			// a plain hit above its own roll: the distance bonus
			"ARCHER" => () => Gameplay.monsters.Any(m => Numbers(m).Any(n => IsDamage(n) && n.transform.localScale.x == 1f
				&& int.Parse(n.text) >= hero.currentStats.maxAttack.Max)),
			// a bolt grown by charges from its own and the knight's attacks (0.35 a charge)
			"WIZARD" => () => Engine.Roots.Any(r => r.name == "Projectile(Clone)" && r.transform.localScale.x >= 1.7f),
			"BARBARIAN" => () => ((Barbarian) hero).IsFuryEnabled(),
			// the protector joins the party and fights
			"DRUID" => () => Gameplay.heroes.OfType<DruidProtector>().Any(p => Gameplay.monsters.Any(Hit)),
			// a mark on its target, and the mark's damage reduction for the paladin
			"PALADIN" => () => Gameplay.monsters.Any(m => m.CheckAfterGotAttackedPassiveExist(typeof(PaladinMark)))
				&& hero.currentStats.damageReduction.Max > 0,
			// five hits taken: a shield that raises the reduction
			"TEMPLAR" => () => hero.CheckAfterGotAttackedPassiveExist(typeof(TemplarShield)) && hero.currentStats.damageReduction.Max > 0,
			// souls of dead monsters raise its attack
			"NECROMANCER" => () => hero.currentStats.minAttack.Max > minAttack,
			_ => null
		};
		Assert.True(RunUntil(skill, 90f));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("Monsters/Skeleton")]      // melee
	[InlineData("Monsters/DarkMage")]      // range
	[InlineData("Monsters/GoblinArcher")]  // projectile
	[InlineData("Bosses/Lich")]            // count-range: every fourth turn several heroes
	[InlineData("MiniBosses/Banshee")]     // thunder on every hero
	[InlineData("MiniBosses/Troll")]       // stomp on every hero
	[InlineData("Bosses/RedDemon")]        // explosion on every hero, through ModifyHealth
	[InlineData("MiniBosses/Beholder")]    // stone
	[InlineData("MiniBosses/Minotaur")]    // roar: the damage-reduction debuff on attack
	[InlineData("MiniBosses/Ogre")]        // stun with 15% of a hit
	[InlineData("Bosses/VampireLord")]     // drain, then a normal hit: the turn goes on
	public void EachMonsterAttackKindHitsTheParty(string prefab)
	{
		Party(30, "KNIGHT", "ARCHER");
		OnlyMonster(prefab);
		StartAt(prefab.StartsWith("Monsters/") ? 19 : 10);   // five of a kind, or one as the mini-boss
		Monster monster = Gameplay.monsters[0];
		List<Hero> heroes = Gameplay.heroes.ToList();
		bool drained = false;
		bool ogre = prefab == "MiniBosses/Ogre";
		List<TextMesh> ogreHits = new List<TextMesh>();   // the Ogre's hits in turn, no miss among them
		if (ogre)
		{
			heroes.ForEach(h => h.currentStats.evasionChance.Set(0, 0));
		}
		Func<bool> attack = prefab.Split('/')[1] switch
		{
			"Skeleton" or "DarkMage" or "GoblinArcher" => () => heroes.Any(Hit),
			"Lich" or "Banshee" or "Troll" => () => heroes.All(Hit),
			"RedDemon" => () => heroes.All(h => Hit(h) && h.currentStats.health.Current < h.currentStats.health.Max),
			"Beholder" => () => heroes.Any(h => !h.CanPerform() && h.GetComponent<_2dxFX_StoneFX>() != null),
			"Minotaur" => () => heroes.Any(h => h.currentStats.minAttack.Percentage < 0),
			"Ogre" => () => (ogreHits = ogreHits.Union(heroes.SelectMany(Numbers).Where(IsDamage)).ToList()).Count >= 4,
			"VampireLord" => () => (drained |= Numbers(monster).Any(IsHeal)) && !Numbers(monster).Any() && heroes.Any(Hit),
			_ => null
		};
		Assert.True(RunUntil(attack, 60f));
		if (ogre)
		{
			// three normal hits, then a stun with 15% of a hit
			Assert.Equal(new[] { false, false, false, true }, ogreHits.Take(4).Select(n => int.Parse(n.text) <= 0.15f * monster.currentStats.maxAttack.Max));
			Assert.Contains(heroes, h => !h.CanPerform());
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHeroStonedWhenTheFloorEndsIsStonedAgainLater()
	{
		Party(30, "KNIGHT", "ARCHER");
		OnlyMonster("Monsters/Skeleton", "MiniBosses/Beholder");
		StartAt(9);
		Hero knight = Gameplay.heroes[0];
		knight.GetComponent<Stonable>().ActivateStop(100);
		Assert.True(RunUntil(() => Save.GetCurrentFloor() == 10, 60f));
		Assert.True(knight.CanPerform());
		Assert.Equal("Beholder", Gameplay.monsters.Single().unitName);
		Assert.True(RunUntil(() => !knight.CanPerform() && knight.GetComponent<_2dxFX_StoneFX>() != null, 60f));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HitsFollowEvasionCriticalDamageReductionLifeStealAndRegeneration()
	{
		Party(30, "KNIGHT");
		Save.UnlockArtifact(GameContants.GetBossList()[0], 1);   // the party's health regeneration: 10 a turn
		StartAt(1);
		Hero knight = Gameplay.heroes.Single();
		Monster skeleton = Gameplay.monsters.Single();
		knight.currentStats.minAttack.Set(100, 100);
		knight.currentStats.maxAttack.Set(100, 100);
		knight.currentStats.criticalChance.Set(100, 100);   // criticalDamage 50: +50%
		knight.currentStats.lifeSteal.Set(10, 10);
		knight.currentStats.evasionChance.Set(100, 100);
		skeleton.currentStats.damageReduction.Set(50, 50);
		skeleton.currentStats.health.Set(1000, 1000);

		// 100, critical 150, half of it reduced: 75 in the large numbers; 10% of it stolen back
		Assert.True(RunUntil(() => Hit(skeleton), 30f));
		TextMesh number = Numbers(skeleton).Single();
		Assert.Equal("75", number.text);
		Assert.Equal(2f, number.transform.localScale.x);
		Assert.Equal(925, skeleton.currentStats.health.Current);
		Assert.True(RunUntil(() => Numbers(knight).Any(n => IsHeal(n) && n.text == "+8"), 1f));

		// the knight heals itself before it attacks; the skeleton never lands a hit
		Assert.True(RunUntil(() => Numbers(knight).Any(n => IsHeal(n) && n.text == "+10"), 30f));
		Assert.True(RunUntil(() => Numbers(knight).Any(n => n.text == "MISS"), 30f));
		Assert.Equal(knight.currentStats.health.Max, knight.currentStats.health.Current);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABossDiesDropsAnArtifactAndItsPanelRestartsOrContinues()
	{
		Party(100, "KNIGHT", "PRIEST", "TEMPLAR", "WIZARD");
		Save.currentUniverse = 2;
		StartAt(100);
		Boss boss = (Boss) Gameplay.monsters.Single();
		string bossFloor = Show();
		Assert.Contains("Name \"" + boss.unitName + "\"", bossFloor);
		Assert.Contains("Floor \"Floor: 100\"", bossFloor);

		// a boss near its end: its gold is 40 floor drops, the first kill unlocks an artifact
		boss.currentStats.health.Set(1, boss.currentStats.health.Max);
		long gold = Save.GetGold();
		Assert.True(RunUntil(() => boss.IsDead(), 30f));
		Assert.True(Save.GetGold() - gold >= 40 * 200);
		Assert.True(RunUntil(() => Screen.unlockArtifactPanel.gameObject.activeSelf, 5f));
		Assert.True(Save.IsBossDefeated(boss.bossKey));
		Assert.Single(Save.GetArtifactList(boss.bossKey), true);

		Play("call GameplayScreen.ShowBossPanel", "wait 1");
		string panel = Show();
		Assert.Contains("Continue", panel);
		Assert.Contains("Restart", panel);
		Assert.Contains("Main Menu", panel);

		Play("call GameplayScreen.RestartAtBossLevel", "wait 3");
		boss = (Boss) Gameplay.monsters.Single();
		Assert.Equal(100, Save.GetCurrentFloor());
		Assert.Equal(boss.currentStats.health.Max, boss.currentStats.health.Current);
		Assert.False(Screen.bossPanel.gameObject.activeSelf);

		boss.currentStats.health.Set(1, boss.currentStats.health.Max);
		Assert.True(RunUntil(() => Screen.bossPanel.gameObject.activeSelf || Screen.unlockArtifactPanel.gameObject.activeSelf, 30f));
		Play("call GameplayScreen.ContinueFromBossPanel");
		Assert.True(RunUntil(() => Save.GetCurrentFloor() == 101, 30f));
		Play("wait 2");
		Assert.Contains("Floor \"Floor: 101\"", Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AGameOverShowsTheRunsGoldAndQuitsToThePartyScreen()
	{
		Party(1, "KNIGHT");
		StartAt(5);
		Assert.True(RunUntil(() => Screen.gameOverPanel.gameObject.activeSelf, 120f));
		long earned = Save.GetEarnedGold();
		Assert.True(earned > 0);
		string gameOver = Show();
		Assert.Contains("earnedGoldText \"" + GameContants.NumberToString(earned) + "<color=#00FF00>(+0)</color>\"", gameOver);
		Assert.DoesNotContain("Pause", gameOver);
		Assert.Equal(1, Save.GetCurrentFloor());   // the save restarts at the first block

		long gold = Save.GetGold();
		Play("call GameOverPanel.QuitGameplay", "wait 6");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.True(GameplayManager.Instance == null);
		Assert.Contains("Gold \"" + GameContants.NumberToString(gold) + "\"", Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AVideoWatchedAtTheGameOverAddsItsShareOfTheRunsGoldOnce()
	{
		Party(1, "KNIGHT");
		Save.FinishTutorial(GameContants.Tutorial.UpgradeHero.Value);
		Save.partyUpgradeLevels[GameContants.PartyUpgrade.GoldBonus.Value] = 1;
		StartAt(5);
		Assert.True(RunUntil(() => Screen.gameOverPanel.gameObject.activeSelf, 120f));
		Play("wait 1");
		long earned = Save.GetEarnedGold(), bonus = Save.GetBonusGold(), video = GameContants.GetFinalGoldBonusFromVideo(earned);
		Assert.True(bonus > 0 && video > 0);
		Assert.Contains("earnedMoreGoldText \"" + GameContants.NumberToString(video) + "\"", Show());

		long gold = Save.GetGold();
		Play("call GameOverPanel.DoubleGold", "wait 1");
		string shown = Show();
		Assert.Contains("earnedGoldText \"" + GameContants.NumberToString(earned) + "<color=#00FF00>(+" + GameContants.NumberToString(bonus + video) + ")</color>\"", shown);
		Assert.Contains("HZIncentivizedAd.Show", Heyzap.HeyzapAds.Calls);
		Assert.False(Screen.gameOverPanel.earnedMoreGoldButton.activeSelf);
		var watched = UnityEngine.Analytics.Analytics.Events.Single(e => e.name == "WATCH_VIDEO_FOR_GAME_OVER").parameters;
		Assert.Equal(new object[] { Save.GetCurrentFloor(), 1 }, new[] { watched["DUNGEON_FLOOR"], watched["UNIVERSE"] });

		Play("call GameOverPanel.QuitGameplay", "wait 6");
		Assert.Equal(gold + bonus + video, (long) JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "NewSavedGame.json")))["gold"]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseHoldsTheTurnsResumeGoesOnAndBothQuitsLeave()
	{
		Party(30, "KNIGHT", "PRIEST");
		StartAt(3);
		Play("wait 2", "call GameplayScreen.ShowPausePanel", "wait 1");
		string paused = Show();
		Assert.Contains("\"Music\\nOn\"", paused);
		Play("wait 10");
		Assert.Equal(paused, Show());

		Play("call PausePanel.ClickResume");
		Assert.True(RunUntil(() => Save.GetCurrentFloor() == 4, 60f));

		Play("call GameplayScreen.ShowPausePanel", "wait 1", "call PausePanel.ClickMainMenu", "wait 6");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.Equal(1f, Time.timeScale);

		// a second run, left from the gameplay screen: the run's floor goes back to its block
		Save.AssignHeroToPartySlot("KNIGHT", "KNIGHT");
		Play("call PartyScreen.StartGameButton", "wait 6");
		Assert.Contains("Floor \"Floor: 4\"", Show());
		Play("call GameplayScreen.Quit", "wait 6");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.Equal(1, Save.GetCurrentFloor());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AGameplayScreenStartedAgainDuringARunGetsThePartysHealthBars()
	{
		Party(30, "KNIGHT");
		StartAt(3);
		Play("call GameplayScreen.ShowPausePanel", "call GameManager.StartGameplayLoadingScreen", "wait 6");
		Assert.Same(Gameplay.heroes.Single(), Screen.hpBars[0].AttachedUnit);
		Assert.Empty(Engine.Errors);
	}
}
