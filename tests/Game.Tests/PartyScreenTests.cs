/*
 * Plays the party screen's jobs through the Main scene with the player's commands (tap, click,
 * call, wait, show), then checks the screen's objects, the live save and the save files in
 * dataDir. Start is the entry to every test: it starts the scene seeded, skips the first tutorial
 * if it shows, and, given a set-up, edits the live save and inventory, saves both and starts again
 * so the scene is built from them. The static accessors look the save, inventory, screen and
 * castle up on each read, so they reach the objects of whichever start came last. SavedGame reads
 * the save file itself, so its assertions see only what was written to disk.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The party screen's jobs, each played through the Main scene as the player plays it.
public class PartyScreenTests : SceneTest
{
	/// <summary>
	/// Read once when the class loads; these strings key the saved dictionaries (hero levels,
	/// unlocks, equipment slots, party upgrade levels) that the tests read and write.
	/// </summary>
	static readonly string Knight = GameContants.HeroClass.Knight.Value;
	static readonly string Thief = GameContants.HeroClass.Thief.Value;
	static readonly string Priest = GameContants.HeroClass.Priest.Value;
	static readonly string Weapon = GameContants.EquipmentType.Weapon.Value;
	static readonly string RingFirst = GameContants.EquipmentType.RingFirst.Value;
	static readonly string Sword = GameContants.EquipmentSubType.Sword.Value;
	static readonly string Dagger = GameContants.EquipmentSubType.Dagger.Value;
	static readonly string Ring = GameContants.EquipmentSubType.Ring.Value;
	static readonly string HeroPool = GameContants.PartyUpgrade.HeroPool.Value;

	/// <summary>
	/// Only the name prefix is given; every other base setting is left at its default.
	/// </summary>
	public PartyScreenTests() : base("party-screen-") { }

	static NewSavedGame Game { get { return GameDataManager.Instance.GetNewSavedGame(); } }
	static SavedInventory Inventory { get { return GameDataManager.Instance.GetSavedInventory(); } }
	static PartyScreen Party { get { return GameManager.Instance.GetCurrentScreen<PartyScreen>(); } }
	/// <summary>
	/// Passing true also returns inactive heroes, so a hero whose object was turned off on hiring
	/// is still found and can be checked as inactive.
	/// </summary>
	static Hero[] CastleHeroes { get { return GameManager.Instance.GetCastle().GetComponentsInChildren<Hero>(true); } }

	// A new game on the party screen, its first tutorial skipped; a set-up changes the save as earlier play
	// would have, and the game starts again on it.
	void Start(Action<NewSavedGame, SavedInventory> setUp = null)
	{
		// Each start must succeed; a failed start would leave every later lookup without a scene.
		Assert.True(Player.Start("Main"));
		// Seeded after the start and before the frames run, so whatever the scene randomizes while
		// it builds comes out the same on every run.
		UnityEngine.Random.InitState(10);
		Play("wait 6");
		// A new save opens the first tutorial; skipping it marks it finished in the save. When the
		// dialog is not showing, nothing is clicked.
		if (Party.conversationDialog.IsShowing())
		{
			Play("click Skip", "wait 1");
		}
		// Without a set-up the test plays on the first start as it is.
		if (setUp != null)
		{
			setUp(Game, Inventory);
			// The game and the inventory are saved separately; both are needed so the second start
			// loads every change the set-up made.
			GameDataManager.Instance.Save();
			GameDataManager.Instance.SaveInventory();
			Assert.True(Player.Start("Main"));
			// Seeded again with the same value, so the second build randomizes just as the first
			// did.
			UnityEngine.Random.InitState(10);
			Play("wait 6");
		}
	}

	JObject SavedGame()
	{
		// Parsed afresh on each call, so a call after a command sees that command's write.
		return JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "NewSavedGame.json")));
	}

	[Fact]
	public void HiringAHeroChargesItsPriceFillsASlotEquipsItAndTakesItFromTheCastle()
	{
		// Inserted in this order, the dagger and the ring take ids 0 and 1, which the equipment
		// checks below expect.
		Start((game, inventory) =>
		{
			game.ModifyGold(1000);
			game.UnlockHero(Thief);
			game.partyUpgradeLevels[HeroPool] = 2;
			inventory.InsertToInventory("dagger_nm_1", 0, Weapon, Dagger);
			inventory.InsertToInventory("RingCrit", 0, Ring, Ring);
		});
		// A positive price makes the gold check after hiring meaningful: 1000 gold becomes 1000 -
		// price.
		long price = GameContants.GetHirePrice(Thief, 1);
		Assert.True(price > 0);

		// The shown screen puts each text in quotes, so both the question and the price are
		// matched with their quotes.
		string shown = Play("tap Thief(Clone)", "wait 1", "show");
		Assert.Contains("\"Do you want to hire this THIEF?\"", shown);
		Assert.Contains("\"" + price + "\"", shown);

		shown = Play("call HirePanel.Hire", "wait 1", "show");
		Assert.Contains("Gold \"" + (1000 - price) + "\"", shown);
		Assert.Equal(Thief, Game.GetHeroClassFromPartyIndex(0));
		// The hired thief comes already wearing the inserted items: dagger id 0 as its weapon,
		// ring id 1 in its first ring slot.
		Assert.Equal(0, Inventory.GetPartyMemberEquipment(0).equipments[Weapon]);
		Assert.Equal(1, Inventory.GetPartyMemberEquipment(0).equipments[RingFirst]);
		// The hired hero's object in the castle is turned off rather than removed.
		Assert.False(CastleHeroes.Single(h => h.heroClass == Thief).gameObject.activeSelf);
		// The save stores party slots by index as a string key ("0") whose value carries the hero
		// class under "Key".
		Assert.Equal(Thief, (string) SavedGame()["partySlots"]["0"]["Key"]);
		Assert.Equal(1000 - price, (long) SavedGame()["gold"]);
	}

	[Fact]
	public void HiringIsRefusedWithoutTheGoldAndWithAFullParty()
	{
		// No gold is added, so the first hire must fail for want of gold.
		Start((game, inventory) =>
		{
			game.UnlockHero(Thief);
			game.partyUpgradeLevels[HeroPool] = 5;
		});
		Play("tap Thief(Clone)", "wait 1");
		Assert.False(Party.hirePanel.hireButton.interactable);

		// After the panel is closed and the Gold call is made, the four hires that follow go
		// through until the party is full.
		Play("call PartyScreen.CloseHirePanel", "wait 1", "call PartyScreen.Gold");
		for (int i = 0; i < 4; i++)
		{
			Play("tap Thief(Clone)", "wait 1", "call HirePanel.Hire", "wait 1");
		}
		Assert.True(Game.IsPartyFull());
		Play("tap Knight(Clone)", "wait 1");
		// The knight costs nothing at level 1, so the disabled button here is caused by the full
		// party, not by gold.
		Assert.Equal(0, GameContants.GetHirePrice(Knight, 1));
		Assert.False(Party.hirePanel.hireButton.interactable);
	}

	[Fact]
	public void TheCastleIsBuiltWithTheKnightAloneWhenTheHeroPoolOutgrowsTheUnlockedHeroes()
	{
		// The pool level is raised while only the knight is unlocked, and the castle still shows
		// that one hero.
		Start((game, inventory) => game.partyUpgradeLevels[HeroPool] = 3);
		Assert.Equal(Knight, Assert.Single(CastleHeroes).heroClass);
	}

	[Fact]
	public void RemovingAHeroFromThePartyReturnsItsEquipment()
	{
		// The sword takes id 0 and the dagger id 1; the knight hired first wears the sword, the
		// thief the dagger.
		Start((game, inventory) =>
		{
			game.ModifyGold(1000);
			game.UnlockHero(Thief);
			game.partyUpgradeLevels[HeroPool] = 2;
			inventory.InsertToInventory("sword_nm_1", 0, Weapon, Sword);
			inventory.InsertToInventory("dagger_nm_1", 0, Weapon, Dagger);
		});
		// Index 0 is the first hire, the knight, whose panel is opened to fire it.
		Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1", "tap Thief(Clone)", "wait 1", "call HirePanel.Hire", "wait 1",
			"tap WarpGate", "wait 1", "call PartyScreen.ShowPromptHeroPanel 0", "wait 1");
		Assert.True(Party.promptPlayPanel.promptHeroPanel.fireButton.interactable);
		// Equipment 0 is the knight's sword, worn before the removal.
		Assert.True(Inventory.GetEquipment(0).isEquiped);

		Play("call PromptPlayPanel.RemoveHero", "wait 1", "show");
		// Removing index 0 moves the thief up into slot 0, with its dagger (id 1) still worn, and
		// empties slot 1, where -1 marks no weapon.
		Assert.Equal(Thief, Game.GetHeroClassFromPartyIndex(0));
		Assert.Equal(GameContants.HeroClass.None.Value, Game.GetHeroClassFromPartyIndex(1));
		Assert.False(Inventory.GetEquipment(0).isEquiped);
		Assert.Equal(1, Inventory.GetPartyMemberEquipment(0).equipments[Weapon]);
		Assert.Equal(-1, Inventory.GetPartyMemberEquipment(1).equipments[Weapon]);
		Assert.False(Party.promptPlayPanel.heroImageAnimations[1].gameObject.activeSelf);

		// the last hero can't be fired
		Play("call PartyScreen.ShowPromptHeroPanel 0", "wait 1");
		// With one hero left, its fire button stays disabled.
		Assert.False(Party.promptPlayPanel.promptHeroPanel.fireButton.interactable);
	}

	[Fact]
	public void AWeaponAndARingAreTakenOffAndPutOnAgain()
	{
		// Sword id 0, ring id 1; the knight hired below wears both.
		Start((game, inventory) =>
		{
			inventory.InsertToInventory("sword_nm_1", 0, Weapon, Sword);
			inventory.InsertToInventory("RingCrit", 0, Ring, Ring);
		});
		Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1", "tap WarpGate", "wait 1", "call PartyScreen.ShowPromptHeroPanel 0", "wait 1");
		SavedInventory.PartyMemberEquipment knight = Inventory.GetPartyMemberEquipment(0);
		Assert.Equal(0, knight.equipments[Weapon]);
		Assert.Equal(1, knight.equipments[RingFirst]);

		// Slot 0 holds the worn sword, so the detail's button reads Remove; the same Equip button
		// takes off or puts on by what it reads.
		string shown = Play("call PromptPlayPanel.ShowInventoryPanel Weapon", "wait 1", "click Inventory/Slots/Slot0", "wait 1", "show");
		Assert.Contains("Text \"Remove\"", shown);
		Play("click EquipmentDetail/Equip", "wait 1");
		Assert.Equal(-1, knight.equipments[Weapon]);
		Assert.False(Inventory.GetEquipment(0).isEquiped);

		// After the sword is taken off, the slot opened next reads Equip and puts a weapon back
		// on, here id 0 again.
		shown = Play("click Inventory/Slots/Slot1", "wait 1", "show");
		Assert.Contains("Text \"Equip\"", shown);
		Play("click EquipmentDetail/Equip", "wait 1");
		Assert.Equal(0, knight.equipments[Weapon]);
		Assert.True(Party.promptPlayPanel.promptHeroPanel.weaponIcon.gameObject.activeSelf);

		// The ring is taken off and put on again the same way, through the first ring slot's
		// inventory panel.
		Play("call PromptPlayPanel.ShowInventoryPanel RingFirst", "wait 1", "click Inventory/Slots/Slot0", "wait 1", "click EquipmentDetail/Equip", "wait 1");
		Assert.Equal(-1, knight.equipments[RingFirst]);
		Play("click Inventory/Slots/Slot1", "wait 1", "click EquipmentDetail/Equip", "wait 1");
		Assert.Equal(1, knight.equipments[RingFirst]);
		// The saved inventory file holds the ring id in the RingFirst slot once more.
		Assert.Contains("\"RingFirst\":1", File.ReadAllText(Path.Combine(dataDir, "SavedInventory.json")));
	}

	[Fact]
	public void AHeroIsLevelledUpAndAnotherUnlockedWithGoldWhileTheGoldLasts()
	{
		// Both prices are read before the start so the gold given is exactly their sum, and the
		// screen must show 0 afterwards.
		long upgrade = GameContants.GetHeroUpgradePrice(1), unlock = GameContants.GetHeroUnlockPriceValue(Thief);
		Start((game, inventory) => game.ModifyGold(upgrade + unlock));
		// The upgrade call has no hero path; the level check below shows that it raised the knight
		// from 1 to 2.
		string shown = Play("call PartyScreen.ShowHeroListPanel", "wait 1", "call SelectHeroPanel.UpgradeGoldButton",
			"call HeroList/Thief/SelectHeroPanel.UnlockGoldButton", "wait 1", "show");
		Assert.Equal(2, Game.GetHeroLevel(Knight));
		Assert.True(Game.IsHeroUnlocked(Thief));
		Assert.Contains("Gold \"0\"", shown);
		// The hero list row's own Level text shows the new level as well as the save.
		Assert.Equal("2", Party.heroDetailPanel.heroList.transform.Find("Knight/Level").GetComponent<UnityEngine.UI.Text>().text);

		// no gold left: nothing happens
		Play("call SelectHeroPanel.UpgradeGoldButton", "call HeroList/Priest/SelectHeroPanel.UnlockGoldButton", "wait 1");
		// With 0 gold the second upgrade and the priest's unlock both do nothing.
		Assert.Equal(2, Game.GetHeroLevel(Knight));
		Assert.False(Game.IsHeroUnlocked(Priest));
		Assert.Equal(2, (int) SavedGame()["heroLevels"][Knight]);
		Assert.True((bool) SavedGame()["heroUnlocks"][Thief]);
	}

	[Fact]
	public void AnUnpaidPurchaseUnlocksNothingAndAPaidOneUnlocksTheHeroAndTurnsAdsOff()
	{
		// Clearing the variable runs the scene online, where the purchase buttons go through the
		// purchasing service.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Start();
		Play("call PartyScreen.ShowHeroListPanel", "wait 1", "call HeroList/Priest/SelectHeroPanel.UnlockIAPButton", "wait 1");
		// No purchase was completed for this first tap, so the priest stays locked and ads stay
		// on.
		Assert.False(Game.IsHeroUnlocked(Priest));
		Assert.True(Game.IsAdsEnabled());

		// Makes the next purchase complete, so the second tap pays.
		UnityPurchasing.CompleteNextPurchaseForTest();
		string shown = Play("call HeroList/Priest/SelectHeroPanel.UnlockIAPButton", "wait 1", "show");
		Assert.True(Game.IsHeroUnlocked(Priest));
		Assert.False(Game.IsAdsEnabled());
		// Once the priest is bought, its purchase button is hidden.
		Assert.False(Party.heroDetailPanel.heroList.transform.Find("Priest/UnlockIAP").gameObject.activeSelf);
	}

	[Fact]
	public void ASkillIsLearnedFromTheHeroListCountsDownAndLevelsUpWhenTapped()
	{
		Start((game, inventory) => game.UnlockHero(Thief));
		// The shown text writes a line break inside a name as \n, so the name is matched with an
		// escaped backslash.
		string shown = Play("call PartyScreen.ShowHeroListPanel", "wait 1", "click HeroList/Thief/Skill", "wait 1", "show");
		Assert.Contains("Name \"Double Strike\\n(1/10)\"", shown);
		Assert.Contains("Description \"Thief has 35% to attack twice\"", shown);
		Assert.Contains("Before \"Second attack damage:", shown);
		Assert.Contains("After \"Second attack damage:", shown);
		// At level 0 the skill shows as (1/10) and the lesson takes 20 seconds; after one level it
		// shows (2/10) and takes 80 seconds.
		Assert.Contains("Text \"Learn - 20s\"", shown);

		shown = Play("click SkillPanel/Upgrade/Learn", "wait 2", "show");
		Assert.Contains("Text \"Learning - 00:00:", shown);
		// Learning starts one lesson process in the save, tied to the thief's class.
		NewSavedGame.LearningSkillProcess lesson = Assert.Single(Game.learningSkillProcesses);
		Assert.Equal(Thief, lesson.heroClass);

		// The wait that follows lets the panel see the lesson as done and change its button to
		// finishing.
		lesson.finishTime = DateTime.Now;	// the lesson's time runs on the wall clock: it has passed
		shown = Play("wait 2", "show");
		Assert.Contains("Text \"Tap to finish learning\"", shown);
		shown = Play("click SkillPanel/Upgrade/Learn", "wait 1", "show");
		// A second tap on the same button claims the lesson and raises the stored level from 0 to
		// 1.
		Assert.Equal(1, Game.GetHeroSkillLevel(Thief, 0));
		Assert.Contains("Name \"Double Strike\\n(2/10)\"", shown);
		Assert.Contains("Text \"Learn - 80s\"", shown);
		// The save file stores skill levels per hero class as a list, skill 0 first.
		Assert.Equal(1, (int) SavedGame()["heroSkillUpgrades"][Thief][0]);
	}

	[Fact]
	public void APartyMembersSkillIsLearnedFromItsPanel()
	{
		// No set-up: the knight is hired for free from a new save.
		Start();
		string shown = Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1", "tap WarpGate", "wait 1",
			"call PartyScreen.ShowPromptHeroPanel 0", "wait 1", "call PromptHeroPanel.ShowSkillPanel", "wait 1", "show");
		Assert.Contains("Name \"Iron Body\\n(1/10)\"", shown);
		Assert.Contains("Text \"Learn - 20s\"", shown);

		shown = Play("click SkillPanel/Learn", "wait 2", "show");
		Assert.Contains("Text \"Learning - 00:00:", shown);
		// Finishing is forced the same way as on the hero list: the single lesson's finish time is
		// set to now.
		Game.learningSkillProcesses.Single().finishTime = DateTime.Now;
		shown = Play("wait 2", "show");
		Assert.Contains("Text \"Tap to finish learning\"", shown);
		shown = Play("click SkillPanel/Learn", "wait 1", "show");
		Assert.Equal(1, Game.GetHeroSkillLevel(Knight, 0));
		Assert.Contains("Name \"Iron Body\\n(2/10)\"", shown);

		// the last level claimed: no button is left to level the skill up again
		Game.heroSkillUpgrades[Knight][0] = 8;
		// Closing and reopening the panel lets it show the changed level before learning starts.
		Play("call PromptHeroPanel.CloseSkillPanel", "wait 1", "call PromptHeroPanel.ShowSkillPanel", "wait 1", "click SkillPanel/Learn", "wait 1");
		Game.learningSkillProcesses.Single().finishTime = DateTime.Now;
		shown = Play("wait 2", "click SkillPanel/Learn", "wait 1", "show");
		// Claiming this lesson makes the level 9, shown as (10/10), after which the panel's
		// upgrade button is hidden.
		Assert.Equal(9, Game.GetHeroSkillLevel(Knight, 0));
		Assert.Contains("Name \"Iron Body\\n(10/10)\"", shown);
		Assert.False(Party.promptPlayPanel.promptHeroPanel.skillPanel.upgradeGoldButton.gameObject.activeSelf);
	}

	[Fact]
	public void TheCastlesHeroesAreReloadedForGoldWhenThereIsEnough()
	{
		// Read before the start, so the gold given equals this reload's price exactly.
		int price = GameContants.GetReloadPrice(0, 1);
		Start((game, inventory) =>
		{
			game.ModifyGold(price);
			game.UnlockHero(Thief);
			game.UnlockHero(Priest);
			game.partyUpgradeLevels[HeroPool] = 3;
		});
		// gold equal to the price is enough
		string shown = Play("call PartyScreen.ShowReloadPanel", "wait 1", "show");
		Assert.Contains("costText \"" + price + "\"", shown);
		Assert.True(Party.reloadDialog.yesButton.interactable);

		// The Gold call comes before the panel opens again; the button stays enabled, and the gold
		// is read afterwards as the base for the charge.
		Play("call PartyScreen.CloseReloadPanel", "wait 1", "call PartyScreen.Gold", "call PartyScreen.ShowReloadPanel", "wait 1");
		Assert.True(Party.reloadDialog.yesButton.interactable);
		long gold = Game.GetGold();
		Hero[] before = CastleHeroes;
		Assert.Equal(3, before.Length);
		Play("call ReloadDialog.ReloadHeroes", "wait 1");
		Assert.Equal(gold - price, Game.GetGold());
		Assert.Equal(1, Game.GetReloadCount());
		// The old heroes' objects are destroyed, so each compares equal to null; three new ones
		// are built, the knight first.
		Assert.All(before, h => Assert.True(h == null));
		Assert.Equal(3, CastleHeroes.Length);
		Assert.Equal(Knight, CastleHeroes[0].heroClass);
		Assert.Equal(gold - price, (long) SavedGame()["gold"]);
	}

	/// <summary>
	/// Makes the given number of clicks on the conversation's Next button, joined by line breaks
	/// into a single command argument.
	/// </summary>
	static string Next(int times)
	{
		return string.Join("\n", Enumerable.Repeat("click ConversationDialog/Panel/Next", times));
	}

	[Fact]
	public void TheMerchantMeetsTheKnightAndTheTutorialEndsInTheSave()
	{
		// No skip here: the whole first tutorial is played line by line.
		Assert.True(Player.Start("Main"));
		// the knight and the portal tapped before their steps open nothing and block nothing
		Play("wait 6", Next(5), "tap Knight(Clone)", "tap WarpGate", "wait 1");
		Assert.False(Party.IsPanelOpen());
		Play(Next(15), "wait 1");
		// After twenty lines the pointing hand is shown.
		Assert.True(Party.hand.gameObject.activeSelf);
		Play("tap Knight(Clone)", "wait 1", Next(3), "wait 1", "call HirePanel.Hire", "wait 1", Next(1), "tap WarpGate", "wait 1");
		Assert.Equal(Knight, Game.GetHeroClassFromPartyIndex(0));
		Assert.True(Party.promptPlayPanel.gameObject.activeSelf);
		// The tutorial is still open after the hire and the portal; it ends only with the next
		// line.
		Assert.False(Game.IsTutorialFinish(GameContants.Tutorial.MerchantMeetsKnight.Value));

		Play(Next(1), "wait 1");
		Assert.False(Party.conversationDialog.gameObject.activeSelf);
		Assert.False(Party.hand.gameObject.activeSelf);
		Assert.True((bool) SavedGame()["finishedTutorials"][GameContants.Tutorial.MerchantMeetsKnight.Value]);
	}

	[Fact]
	public void AfterTheFirstFightTheKnightIsLevelledUpInTheUpgradeHeroTutorial()
	{
		// Marking the first fight finished makes the start open the upgrade hero tutorial.
		Start((game, inventory) => game.FinishTutorial(GameContants.Tutorial.FirstFight.Value));
		Assert.True(Party.conversationDialog.IsShowing());
		// Seven lines, the merchant, the hero list and three more lines bring the hand out with
		// the dialog closed.
		Play(Next(7), "wait 1", "tap Merchant", "wait 1", "call PartyScreen.ShowHeroListPanel", "wait 1", Next(3), "wait 1");
		Assert.False(Party.conversationDialog.gameObject.activeSelf);
		Assert.True(Party.hand.gameObject.activeSelf);

		// the scene wires the level up button to both the upgrade and the tutorial's callback
		Play("click HeroList/Knight/LevelUp", "call SelectHeroPanel.UpgradeGoldButton", "wait 1", Next(1), "wait 1");
		Assert.Equal(2, Game.GetHeroLevel(Knight));
		Assert.False(Party.conversationDialog.IsShowing());
		Assert.True((bool) SavedGame()["finishedTutorials"][GameContants.Tutorial.UpgradeHero.Value]);
	}

	[Fact]
	public void ThePartyUpgradeTutorialWaitsForEnoughGoldThenIntroducesTheUpgrades()
	{
		Start();
		// Opened without enough gold, the party upgrade panel shows this tutorial line instead of
		// the upgrades.
		string shown = Play("call PartyScreen.ShowMerchantPanel", "wait 1", "call PartyScreen.OpenPartyUpgradePanel", "wait 1", "show");
		Assert.Contains("Party upgrades are not cheap", shown);
		Play(Next(2), "wait 1");
		Assert.False(Party.conversationDialog.gameObject.activeSelf);
		Assert.False(Party.partyUpgradePanel.gameObject.activeSelf);
		Assert.False(Game.IsTutorialFinish(GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value));
		// the first tutorial's end is not played again: the party panel keeps its close button
		Assert.True(Party.promptPlayPanel.closeButton.gameObject.activeSelf);

		// The Gold call comes first; the second opening then shows the enough-gold line and the
		// panel itself.
		shown = Play("call PartyScreen.Gold", "call PartyScreen.OpenPartyUpgradePanel", "wait 1", "show");
		Assert.Contains("You have enough gold for a party upgrade!", shown);
		Assert.True(Party.partyUpgradePanel.gameObject.activeSelf);
		Play(Next(3), "wait 1");
		// Both the gold tutorial and the upgrade introduction are marked finished in the save
		// file.
		JObject tutorials = (JObject) SavedGame()["finishedTutorials"];
		Assert.True((bool) tutorials[GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value]);
		Assert.True((bool) tutorials[GameContants.Tutorial.IntroducePartyUpgrade.Value]);
	}

	[Theory]
	[InlineData(null)]
	[InlineData("1")]
	public void TheNextUniverseOpensOnTheLoadingScreenThenThePartyScreenWithTheKeptItemsUsable(string offline)
	{
		// Runs once online (null) and once offline ("1").
		Environment.SetEnvironmentVariable("GAME_OFFLINE", offline);
		Start((game, inventory) =>
		{
			// Defeating this boss is what shows the next universe button on the merchant menu; the
			// legendary sword takes id 1 and gets an added stat bonus.
			game.DefeatBoss(GameContants.Boss.Level100.Value);
			game.ModifyGold(500);
			inventory.InsertToInventory("sword_nm_1", 0, Weapon, Sword);
			inventory.InsertToInventory("sword_lg_1", 0, Weapon, Sword);
			inventory.GetEquipment(1).legendaryStatBonuses.Add(new SavedInventory.SavedStatBonus("CriticalChance", "5"));
		});
		Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1", "call PartyScreen.ShowMerchantPanel", "wait 1");
		Assert.True(Party.merchantMenuPanel.nextUniverseButton.activeSelf);
		// The hired knight wears the legendary sword, id 1, not the plain one.
		Assert.True(Inventory.GetEquipment(1).isEquiped);

		Play("call PartyScreen.ShowConfirmNextUniversePanel", "wait 1", "call PartyScreen.ProceedToTheNextUniverse", "wait 1.5");
		// Between screens the loading screen is current for a while.
		Assert.NotNull(GameManager.Instance.GetCurrentScreen<GameScreen>() as LoadingScreen);
		Play("wait 6");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CastleBuilder>());
		Assert.Equal(2, Game.currentUniverse);
		Assert.Equal(0, Game.GetGold());
		// The new universe resets gold to 0, empties the party and leaves the inventory with the
		// legendary sword alone.
		SavedInventory.SavedEquipment kept = Assert.Single(Inventory.inventory);
		Assert.Equal("sword_lg_1", kept.equipmentKey);
		Assert.Equal(GameContants.HeroClass.None.Value, Game.GetHeroClassFromPartyIndex(0));

		// the party is empty again; the knight hired anew takes up the kept sword
		Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1");
		// The knight hired anew wears the kept sword by its id.
		Assert.Equal(kept.id, Inventory.GetPartyMemberEquipment(0).equipments[Weapon]);
		Assert.True(kept.isEquiped);
	}

	[Fact]
	public void TheArtifactPanelShowsTheBossesMetAndTheArtifactsFound()
	{
		string firstBoss = GameContants.Boss.Level100.Value;
		Start((game, inventory) =>
		{
			// Floor 100 is reached and artifact 3 of the first boss is found.
			game.maxReachedFloor = 100;
			game.UnlockArtifact(firstBoss, 3);
		});
		string shown = Play("call PartyScreen.ShowMerchantPanel", "wait 1", "call PartyScreen.OpenArtifactPanel", "wait 1", "show");
		BossPanel[] bosses = Party.artifactPanel.GetComponentsInChildren<BossPanel>();
		// The panel has one boss entry for each boss in the list.
		Assert.Equal(GameContants.GetBossList().Count, bosses.Length);
		Assert.Equal(GameDataManager.Instance.GetBossData(firstBoss).unitName, bosses[0].bossNameText.text);
		Assert.Equal(ArtifactStatsGenerator.GetArtifactStatsString(3, true), bosses[0].statTexts[3].text);
		// Stats not yet found show question marks.
		Assert.Contains("?", bosses[0].statTexts[0].text);
		// A boss not met shows its name as question marks only, line breaks aside.
		Assert.All(bosses[1].bossNameText.text.Where(c => c != '\n'), c => Assert.Equal('?', c));
		// The shown screen escapes line breaks, so the stat text is matched with \n written out.
		Assert.Contains("Stats \"" + bosses[0].statTexts[3].text.Replace("\n", "\\n") + "\"", shown);
	}

	[Theory]
	[InlineData("StartMainMenuScreen", typeof(MainMenuScreen))]
	[InlineData("StartSavedSlotScreen", typeof(SavedSlotScreen))]
	[InlineData("StartHeroCreationScreen", typeof(HeroCreationScreen))]
	[InlineData("StartPrepareHeroScreen", typeof(PrepareHeroScreen))]
	[InlineData("StartHeroSelectionScreen", typeof(HeroSelectionScreen))]
	public void EachOtherScreenOpens(string transition, Type screenType)
	{
		Start();
		// Each call opens a screen through the game manager; after two seconds that screen must be
		// current and the only one.
		Play("call GameManager." + transition, "wait 2");
		GameScreen current = GameManager.Instance.GetCurrentScreen<GameScreen>();
		Assert.IsType(screenType, current);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GameScreen>());
	}

	[Fact]
	public void TheInventoryCountsThePagesOfTheTypeShown()
	{
		Start((game, inventory) =>
		{
			for (int i = 0; i < 17; i++) inventory.InsertToInventory("sword_nm_1", 0, Weapon, Sword);
		});
		// The hired knight wears one of the seventeen swords, so sixteen are left for the panel.
		Play("tap Knight(Clone)", "wait 1", "call HirePanel.Hire", "wait 1", "tap WarpGate", "wait 1", "call PartyScreen.ShowPromptHeroPanel 0", "wait 1",
			"call PromptPlayPanel.ShowInventoryPanel Weapon", "wait 1");
		InventoryPanel panel = Party.promptPlayPanel.inventoryPanel;
		Assert.Equal("1/2", panel.pageText.text);	// 16 swords left unworn, 15 a page

		// no ring at all: one empty page
		Play("call PromptPlayPanel.CloseInventoryPanel", "wait 1", "call PromptPlayPanel.ShowInventoryPanel RingFirst", "wait 1");
		Assert.Equal("1/1", panel.pageText.text);
		Assert.False(panel.nextButton.interactable);
	}
}
