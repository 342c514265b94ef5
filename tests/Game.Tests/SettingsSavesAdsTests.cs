/*
 * Drives the Main scene through the player's input lines and checks the save, the screens and the
 * calls the platform classes record: HeyzapAds.Calls, Analytics.Events, Application.OpenedUrls and
 * AndroidJavaObject.Calls. Start launches the scene, seeds Unity's random generator and skips the
 * first tutorial. Given a prepare callback, it edits the save, saves it and launches again, so a
 * test can begin from a chosen floor, play count or upgrade. Game and Party are looked up on each
 * read because a restart builds new screens.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

// Restart, settings, cloud saves, rating, offline gold, ads and analytics, through the Main scene as the player builds it.
public class SettingsSavesAdsTests : SceneTest
{
	/// <summary>
	/// Each test gets its own temp folder, and GAME_DATA_DIR points at its subfolder a; the base
	/// defaults make it offline and quiet.
	/// </summary>
	public SettingsSavesAdsTests() : base("settings-saves-ads-", dataSubfolder: "a") { }

	/// <summary>
	/// Read through GameDataManager.Instance each time, so after a restart this is the newly loaded
	/// save.
	/// </summary>
	static NewSavedGame Game
	{
		get { return GameDataManager.Instance.GetNewSavedGame(); }
	}

	/// <summary>
	/// A restart builds a new PartyScreen (one test asserts NotSame), so a stored reference would
	/// point at the old one.
	/// </summary>
	static PartyScreen Party
	{
		get { return GameManager.Instance.GetCurrentScreen<PartyScreen>(); }
	}

	// Starts the program on the data folder; a new save skips the first tutorial, and `prepare` may set the save
	// up before a second start reads it.
	void Start(Action<NewSavedGame> prepare = null)
	{
		Assert.True(Player.Start("Main"));
		// Seeding right after the scene starts makes the random draws of the following steps
		// repeat from run to run.
		UnityEngine.Random.InitState(1);
		Play("wait 6");
		// Only a save that has not finished this tutorial shows its Skip button; on a prepared
		// second start it may already be finished.
		if (!Game.IsTutorialFinish(GameContants.Tutorial.MerchantMeetsKnight.Value))
		{
			Play("click Skip", "wait 1");
		}
		if (prepare != null)
		{
			prepare(Game);
			GameDataManager.Instance.Save();
			// The second call passes no callback, so the recursion stops here and the game is
			// judged on this start.
			Start();
		}
	}

	static void FinishTutorials(NewSavedGame game)
	{
		// The keys are copied first, so the loop does not enumerate the dictionary it writes to.
		foreach (string tutorial in game.finishedTutorials.Keys.ToList())
		{
			game.finishedTutorials[tutorial] = true;
		}
	}

	static int Count(string eventName)
	{
		return Analytics.Events.Count(e => e.name == eventName);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		Start();
		Play("call PartyScreen.Gold", "tap Knight(Clone)", "call HirePanel.Hire", "wait 1",
			"call PartyScreen.ShowHeroListPanel", "wait 1", "call SelectHeroPanel.UpgradeGoldButton", "call PartyScreen.CloseHeroListPanel",
			"call PartyScreen.ShowEquipmentShopPanel", "wait 1", "call EquipmentShopPanel.ShowShopPanel Sword", "wait 1",
			"call EquipmentShopPanel.OpenMysteriousChest true", "wait 1", "call EquipmentShopPanel.CloseChestEquipmentDetailPanel",
			"call EquipmentShopPanel.HideShopPanel", "call PartyScreen.CloseEquipmentShopPanel",
			"call PartyScreen.OpenPartyUpgradePanel", "wait 1", "click Skip", "call UpgradePanel.ClickItem 4", "call UpgradePanel.LevelUpGoldButton",
			"wait 1", "call PartyScreen.ClosePartyUpgradePanel", "call PartyScreen.CloseMerchantPanel", "wait 1",
			// a run: the heroes reach the exit of two floors
			"call PartyScreen.StartGameButton", "wait 6", "call GameplayManager.NextDungeon", "wait 2", "call GameplayManager.NextDungeon", "wait 2");
		long gold = Game.GetGold();
		// Starting at floor 1 and passing two exits makes floor 3 the highest floor reached.
		Assert.Equal(3, Game.GetMaxReachFloor());

		// the party itself the game empties at each start (GameManager.StartInitialLoadingScreen)
		Start();
		// Gold is compared in the text NumberToString gives, as the screen shows it.
		Assert.Contains("Gold \"" + GameContants.NumberToString(gold) + "\"", Show());
		Assert.Equal(3, Game.GetCurrentFloor());
		Assert.Equal(3, Game.GetMaxReachFloor());
		// One gold upgrade raised the hired Knight from level 1 to 2, and UpgradePanel item 4 is
		// the offline gold bonus, now at level 1.
		Assert.Equal(2, Game.GetHeroLevel(GameContants.HeroClass.Knight.Value));
		Assert.Equal(1, Game.GetUpgradeLevel(GameContants.PartyUpgrade.OfflineGoldBonus.Value));
		// The inventory is expected to hold one item, the sword from the mysterious chest opened
		// in the shop.
		Assert.Equal("sword_nm_1", Assert.Single(GameDataManager.Instance.GetSavedInventory().inventory).equipmentKey);
		Play("call PartyScreen.ShowHeroListPanel", "wait 1");
		Assert.Contains("Level \"2\"", Show());
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundForGoodAndOpenTheirPanelsAndLinks()
	{
		Start();
		Play("call PartyScreen.ShowSettingPanel", "wait 1", "call SettingPanel.ClickBgm", "call SettingPanel.ClickSound", "wait 1");
		Assert.Contains("bgmText \"Music\\nOff\"", Show());
		Assert.Contains("soundText \"Sound FX\\nOff\"", Show());
		// With music off, the music source plays at volume 0.
		Assert.Equal(0f, MusicManager.Instance.GetComponent<AudioSource>().volume);

		Play("call SettingPanel.ClickContact", "call SettingPanel.ClickShare", "call SettingPanel.ClickAbout", "wait 1");
		// Contact opens a mailto link, Share starts an Android activity and logs one event, and
		// About swaps the settings panel for the credits; the last sound played at volume 0
		// because sound is off.
		Assert.StartsWith("mailto:", Assert.Single(Application.OpenedUrls));
		Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.Calls.Last());
		Assert.Equal(1, Count("CLICK_SHARE_FROM_SETTING"));
		Assert.True(Party.creditsPanel.gameObject.activeSelf);
		Assert.False(Party.settingPanel.gameObject.activeSelf);
		Assert.Equal(0f, AudioSource.played.Last().volume);
		Play("call PartyScreen.CloseCreditPanel", "wait 1");
		Assert.True(Party.settingPanel.gameObject.activeSelf);
		PartyScreen before = Party;
		// RestartGame rebuilds the screens without a new Start, so Party now returns a different
		// object, with its settings panel closed.
		Play("call SettingPanel.RestartGame", "wait 6");
		Assert.NotSame(before, Party);
		Assert.False(Party.settingPanel.gameObject.activeSelf);

		// a restart keeps both switches; the pause panel of a run shows and turns them too
		Start();
		Play("call PartyScreen.ShowSettingPanel", "wait 1");
		Assert.Contains("bgmText \"Music\\nOff\"", Show());
		// Hiring a Knight and starting a run leads to the gameplay screen, whose pause panel has
		// its own switches.
		Play("call PartyScreen.CloseSettingPanel", "wait 1", "tap Knight(Clone)", "call HirePanel.Hire", "wait 1", "call PartyScreen.StartGameButton", "wait 6",
			"click Skip", "call GameplayScreen.ShowPausePanel", "wait 1");
		Assert.Contains("soundText \"Sound FX\\nOff\"", Show());
		// Both switches go back on from the pause panel, and Resume closes it.
		Play("call PausePanel.ClickSound", "call PausePanel.ClickBgm", "call PausePanel.ClickResume", "wait 1");
		Assert.True(SoundManager.Instance.IsVolumeOn());
		Assert.True(MusicManager.Instance.IsVolumeOn());
		Assert.False(GameManager.Instance.gameplayScreen.pausePanel.gameObject.activeSelf);
	}

	[Fact]
	public void CloudSaveCarriesGoldAndHeroesToAnotherDataFolderOnceSignedIn()
	{
		// The cloud save lands in savedgames under folder a.
		string cloud = Path.Combine(dataDir, "a", "savedgames");
		Start();
		Play("call PartyScreen.Gold", "call PartyScreen.ShowHeroListPanel", "wait 1", "call SelectHeroPanel.UpgradeGoldButton",
			"call PartyScreen.CloseHeroListPanel", "wait 1", "call PartyScreen.ShowSettingPanel", "wait 1");
		long gold = Game.GetGold();

		// sign-in fails: an error shows for a second and nothing is saved
		PlayGamesPlatform.FailSignInForTest = true;
		// The short wait catches the error panel while it shows; one second later it is hidden,
		// and no savedgames folder was made.
		Play("call SettingPanel.CloudSave", "wait 0.1");
		Assert.True(Party.settingPanel.errorPanel.activeSelf);
		Play("wait 1");
		Assert.False(Party.settingPanel.errorPanel.activeSelf);
		Assert.False(Directory.Exists(cloud));

		PlayGamesPlatform.FailSignInForTest = false;
		Play("call SettingPanel.CloudSave", "wait 1");
		// The cloud copy is described by universe and floor, and the game is still at universe 1,
		// floor 1.
		Assert.Equal("Universe 1, Floor 1", File.ReadAllText(Assert.Single(Directory.GetFiles(cloud, "*.description"))));

		// another phone of the same account: its own data folder, the same cloud
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataDir, "b"));
		Directory.CreateDirectory(Path.Combine(dataDir, "b", "savedgames"));
		foreach (string file in Directory.GetFiles(cloud))
		{
			File.Copy(file, Path.Combine(dataDir, "b", "savedgames", Path.GetFileName(file)));
		}
		Start();
		// Folder b's own save starts with no gold. Loading the cloud shows finishLoadPanel, and
		// only after RestartGame do the saved gold and the Knight at level 2 appear.
		Assert.Contains("Gold \"0\"", Show());
		Play("call PartyScreen.ShowSettingPanel", "wait 1", "call SettingPanel.ShowCloudSave", "wait 1");
		Assert.True(Party.settingPanel.finishLoadPanel.activeSelf);
		Play("call SettingPanel.RestartGame", "wait 6");
		Assert.Contains("Gold \"" + GameContants.NumberToString(gold) + "\"", Show());
		Play("call PartyScreen.ShowHeroListPanel", "wait 1");
		Assert.Contains("Level \"2\"", Show());
	}

	[Theory]
	[InlineData(21, 8, true)]
	[InlineData(20, 8, false)]
	[InlineData(21, 12, false)]
	[InlineData(21, 0, false)]
	public void IntervalRateAsksAtEveryEighthPlayFromFloor21UntilToldNotTo(int floor, int plays, bool asked)
	{
		// Cases: floor 21 with 8 plays asks; floor 20, 12 plays or 0 plays do not. The values are
		// written by prepare, so the second start is the one judged.
		Start(game => { game.maxReachedFloor = floor; game.playTimeCounts = plays; });
		Assert.Equal(asked, Party.intervalRatePanel.gameObject.activeSelf);
		Assert.Equal(asked ? 1 : 0, Count("SHOW_RATE_INTERVAL"));
		if (asked)
		{
			// Don't Show Again logs its event, and the restart that follows must not ask.
			Play("call IntervalRatePanel.DontShowAgain", "call PartyScreen.CloseIntervalRateDialog", "wait 1");
			Assert.Equal(1, Count("CLICK_DONT_SHOW_AGAIN_RATE"));
			Start();
			Assert.False(Party.intervalRatePanel.gameObject.activeSelf);
		}
	}

	[Fact]
	public void RateNowFromTheSettingsOpensTheStoreAndStopsAsking()
	{
		// Same floor as the asking case, with one play fewer.
		Start(game => { game.maxReachedFloor = 21; game.playTimeCounts = 7; });
		Play("call PartyScreen.ShowSettingPanel", "wait 1", "call SettingPanel.ClickRate", "wait 1");
		Assert.True(Party.ratePanel.gameObject.activeSelf);
		Assert.Equal(1, Count("CLICK_RATE_NOW_FROM_SETTING"));
		Play("call RatePanel.RateNow", "call PartyScreen.CloseRatePanel", "wait 1");
		// Rate Now opens a store link, and closing the rate panel returns to the settings panel.
		Assert.StartsWith("market://details?id=", Assert.Single(Application.OpenedUrls));
		Assert.True(Party.settingPanel.gameObject.activeSelf);

		// The play count is raised once more and the game restarted, and the interval panel must
		// stay hidden after Rate Now.
		Game.IncreasePlayTimeCounts();
		Start();
		Assert.False(Party.intervalRatePanel.gameObject.activeSelf);
	}

	// The app leaves the screen for that many minutes (the saved pause time moved back) and comes back.
	void Away(int minutes)
	{
		// Pausing and resuming run the app's pause handling. Moving lastPauseTime back in between
		// makes the resume count that many minutes away.
		Engine.SendApplicationPause(true);
		Game.lastPauseTime = Game.lastPauseTime.AddMinutes(-minutes);
		Engine.SendApplicationPause(false);
		Play("wait 1");
	}

	[Fact]
	public void OfflineGoldIsOfferedOnResumeAndTakenOrDoubledByAWatchedVideo()
	{
		Start(game => game.partyUpgradeLevels[GameContants.PartyUpgrade.OfflineGoldBonus.Value] = 1);
		// A pause without a resume offers nothing.
		Play("pause", "wait 1");
		Assert.False(Party.offlineGoldPanel.gameObject.activeSelf);

		Away(10);
		// At upgrade level 1 the offer is 50 gold a minute, so 10 minutes give 500, closed with
		// false and added once.
		Assert.Contains("goldText \"500\"", Show());
		Play("call PartyScreen.CloseOfflineGoldPanel false", "wait 1");
		Assert.Contains("Gold \"500\"", Show());
		Assert.False(Party.offlineGoldPanel.gameObject.activeSelf);

		Away(3);
		// Three minutes give 150, and a completed video doubles it to 300: 500 + 300 = 800.
		Play("call PartyScreen.WatchVideoForOfflineGold", "wait 1");
		Assert.Contains("Gold \"800\"", Show());

		// a video not watched to its end pays no double
		HZIncentivizedAd.FailForTest = true;
		// Two minutes give 100, not doubled because the video failed: 800 + 100 = 900.
		// HZIncentivizedAd.Show was still called twice in all.
		Away(2);
		Play("call PartyScreen.WatchVideoForOfflineGold", "wait 1");
		Assert.Contains("Gold \"900\"", Show());
		Assert.Equal(2, HeyzapAds.Calls.Count(c => c == "HZIncentivizedAd.Show"));
		// Each offer logs its minutes, its gold and whether a video paid: (10, 500, false), (3,
		// 150, true), (2, 100, false).
		Assert.Equal(new object[] { 10L, 500L, false, 3L, 150L, true, 2L, 100L, false },
			Analytics.Events.Where(e => e.name == "SHOW_OFFLINE_GOLD").SelectMany(e => new[] {
				e.parameters["TOTAL_MIN_OF_OFFLINE_GOLD"], e.parameters["TOTAL_GOLD_OF_OFFLINE_GOLD"], e.parameters["WATCH_OFFLINE_GOLD_VIDEO"] }));

		// the game closed for an hour: the next start offers that hour's gold
		Game.lastPauseTime = DateTime.Now.AddHours(-1);
		GameDataManager.Instance.Save();
		Start();
		Assert.True(Party.offlineGoldPanel.gameObject.activeSelf);
		// 60 minutes at 50 a minute give 3000, in the screen's number format.
		Assert.Contains("goldText \"" + GameContants.NumberToString(60 * 50) + "\"", Show());
	}

	[Fact]
	public void InterstitialsShowEveryThirdGameOverAndAtTheBossUntilAPurchaseTurnsAdsOff()
	{
		// Unsetting the GAME_OFFLINE the base set runs this test online.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		// All tutorials are marked done, and the highest floor is set to 10, before the second
		// start.
		Start(game => { FinishTutorials(game); game.maxReachedFloor = 10; });
		for (int run = 1; run <= 3; run++)
		{
			if (run > 1)
			{
				// From the second run on, quitting the game over panel comes first.
				Play("call GameOverPanel.QuitGameplay", "wait 6");
			}
			Play("tap Knight(Clone)", "call HirePanel.Hire", "wait 1", "call PartyScreen.StartGameButton", "wait 6");
			GameplayManager.Instance.SetGameOver(true);
			Play("wait 2");
			// Interstitial counts after runs 1, 2 and 3 are 0, 0 and 1: only the third game over
			// shows one.
			Assert.Equal(run == 3 ? 1 : 0, HeyzapAds.Calls.Count(c => c == "HZInterstitialAd.Show"));
		}
		// The one interstitial event records floor 10, and the banner was hidden at some point.
		Assert.Equal(10, Analytics.Events.Single(e => e.name == "SHOW_INTERSTITIAL").parameters["DUNGEON_FLOOR"]);
		Assert.Contains("HZBannerAd.Hide", HeyzapAds.Calls);
		Play("call GameplayScreen.ShowBossPanel " + GameContants.Boss.Level100.Value, "wait 1");
		// Opening the first boss's panel shows a second interstitial.
		Assert.Equal(2, HeyzapAds.Calls.Count(c => c == "HZInterstitialAd.Show"));

		// a paid purchase turns ads off: the boss panel asks no more
		Play("call GameOverPanel.QuitGameplay", "wait 6", "call PartyScreen.ShowGemShopPanle", "wait 1");
		// This makes the gem purchase complete; afterwards IsAdsEnabled is false and the count
		// stays at 2.
		UnityPurchasing.CompleteNextPurchaseForTest();
		Play("call GemShopPanel.PurchaseTinyGem", "wait 1", "call PartyScreen.CloseGemShopPanel",
			"tap Knight(Clone)", "call HirePanel.Hire", "wait 1", "call PartyScreen.StartGameButton", "wait 6",
			"call GameplayScreen.ShowBossPanel " + GameContants.Boss.Level100.Value, "wait 1");
		Assert.False(Game.IsAdsEnabled());
		Assert.Equal(2, HeyzapAds.Calls.Count(c => c == "HZInterstitialAd.Show"));
	}
}
