/*
 * Checks that the save survives a restart, moves to another data folder as a save string, and
 * splits into kept and reset parts when the universe advances. Each test picks a folder with
 * TestData.UseDataFolder, fills the save through the GameDataManager that TestData.Start returns,
 * and then calls Start again. Because Start resets the engine first, the new manager can only read
 * back what was written to disk. The TestData base points GAME_DATA_DIR at folders under the temp
 * path. After each test it restores the earlier value and deletes those folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The save through GameDataManager: a restart, a cloud save string and the next universe.
public class SaveTests : TestData
{
	/// <summary>
	/// Keys for the hero classes, the weapon slot, the first boss and the first tutorial, read once
	/// from GameContants.
	/// </summary>
	static readonly string Knight = GameContants.HeroClass.Knight.Value;
	static readonly string Thief = GameContants.HeroClass.Thief.Value;
	static readonly string Wizard = GameContants.HeroClass.Wizard.Value;
	static readonly string Weapon = GameContants.EquipmentType.Weapon.Value;
	static readonly string FirstBoss = GameContants.Boss.Level100.Value;
	static readonly string FirstTutorial = GameContants.Tutorial.MerchantMeetsKnight.Value;

	[Fact]
	public void RestartKeepsGoldHeroLevelsPartyAndInventory()
	{
		// The folder is deleted and recreated, so the first Start begins from a new save.
		TestData.UseDataFolder("first");
		GameDataManager data = TestData.Start();
		NewSavedGame game = data.GetNewSavedGame();
		game.ModifyGold(1234);
		// A Knight at level 1 upgraded by 4 is expected back at level 5; the Thief goes into party
		// slot 0 at level 1 with the name Robin.
		game.UpgradeHero(Knight, 4);
		game.AssignHeroToPartySlot(Thief, "Robin");
		// The inventory changes below come after this Save, yet the test expects them back after
		// the restart.
		data.Save();
		SavedInventory inventory = data.GetSavedInventory();
		inventory.InsertToInventory("dagger_nm_20", 2, Weapon, GameContants.EquipmentSubType.Dagger.Value);
		inventory.Equip(0, Weapon, inventory.GetEquipment(0));
		// Kept to check that the pause time comes back unchanged.
		DateTime pauseTime = game.lastPauseTime;

		// Start resets the engine first, so this manager holds only what the data folder holds.
		data = TestData.Start();
		game = data.GetNewSavedGame();
		Assert.Equal(1234, game.GetGold());
		Assert.Equal(5, game.GetHeroLevel(Knight));
		Assert.Equal(1, game.GetHeroLevel(Thief));
		Assert.Equal(Thief, game.GetHeroClassFromPartyIndex(0));
		Assert.Equal("Robin", game.GetHeroNameFromPartyIndex(0));
		Assert.Equal(GameContants.HeroClass.None.Value, game.GetHeroClassFromPartyIndex(1));
		Assert.Equal(pauseTime, game.lastPauseTime);
		inventory = data.GetSavedInventory();
		SavedInventory.SavedEquipment dagger = Assert.Single(inventory.inventory);
		Assert.Equal("dagger_nm_20", dagger.equipmentKey);
		Assert.Equal(2, dagger.equipmentRank);
		Assert.True(dagger.isEquiped);
		Assert.Empty(dagger.legendaryStatBonuses);
		// The party's weapon slots hold inventory indices: member 0 has index 0 (the dagger), and
		// -1 marks member 1's empty slot.
		Assert.Equal(0, inventory.GetPartyMemberEquipment(0).equipments[Weapon]);
		Assert.Equal(-1, inventory.GetPartyMemberEquipment(1).equipments[Weapon]);
	}

	[Fact]
	public void CloudStringCarriesTheSaveToAnotherDataFolder()
	{
		TestData.UseDataFolder("first");
		GameDataManager data = TestData.Start();
		data.GetNewSavedGame().ModifyGold(777);
		data.GetNewSavedGame().UnlockHero(Wizard);
		data.GetSavedInventory().InsertToInventory("staff_nm_20", 1, Weapon, GameContants.EquipmentSubType.Staff.Value);
		// The string carries the gold, the unlocked Wizard and the staff.
		string cloud = data.GetSaveString();

		// The second folder is new, so its gold is 0 until the string is loaded.
		TestData.UseDataFolder("second");
		data = TestData.Start();
		Assert.Equal(0, data.GetNewSavedGame().GetGold());
		data.LoadFromCloud(cloud);
		Assert.Equal(777, data.GetNewSavedGame().GetGold());

		// Restarting after LoadFromCloud shows that the loaded save, inventory included, was
		// written to the second folder.
		data = TestData.Start();
		Assert.Equal(777, data.GetNewSavedGame().GetGold());
		Assert.True(data.GetNewSavedGame().IsHeroUnlocked(Wizard));
		Assert.Equal("staff_nm_20", Assert.Single(data.GetSavedInventory().inventory).equipmentKey);
	}

	[Fact]
	public void NextUniverseResetsTheRunAndKeepsTheRest()
	{
		TestData.UseDataFolder("first");
		GameDataManager data = TestData.Start();
		NewSavedGame game = data.GetNewSavedGame();
		game.ModifyGold(5000);
		game.ModifyGem(30);
		game.UpgradeHero(Knight, 9);
		game.UnlockHero(Wizard);
		game.SetCurrentFloor(100);
		game.NextFloor();
		game.DefeatBoss(FirstBoss);
		game.heroSkillUpgrades[Thief][0] = 3;
		game.FinishTutorial(FirstTutorial);
		SavedInventory inventory = data.GetSavedInventory();
		inventory.InsertToInventory("sword_nm_20", 0, Weapon, GameContants.EquipmentSubType.Sword.Value);
		// The sword is inventory item 0 and the bow item 1; only the bow gets a legendary stat
		// bonus.
		inventory.InsertToInventory("bow_lg_1", 0, Weapon, GameContants.EquipmentSubType.Bow.Value);
		inventory.GetEquipment(1).legendaryStatBonuses.Add(new SavedInventory.SavedStatBonus("AttackDamage", "5"));

		data.ProceedToTheNextUniverse();

		// Expected after the move: universe 2, floor 1, no gold, and only the Knight unlocked at
		// level 1. Gems, bosses, skill levels and tutorials stay. Of the two items only the bow
		// remains, now with id 0.
		data = TestData.Start();
		game = data.GetNewSavedGame();
		Assert.Equal(2, game.currentUniverse);
		Assert.Equal(1, game.GetCurrentFloor());
		Assert.Equal(1, game.GetMaxReachFloor());
		Assert.Equal(0, game.GetGold());
		Assert.Equal(1, game.GetHeroLevel(Knight));
		Assert.False(game.IsHeroUnlocked(Wizard));
		Assert.True(game.IsHeroUnlocked(Knight));
		Assert.Equal(30, game.GetGem());
		Assert.True(game.IsBossDefeated(FirstBoss));
		Assert.Equal(3, game.GetHeroSkillLevel(Thief, 0));
		Assert.True(game.IsTutorialFinish(FirstTutorial));
		SavedInventory.SavedEquipment bow = Assert.Single(data.GetSavedInventory().inventory);
		Assert.Equal("bow_lg_1", bow.equipmentKey);
		Assert.Equal(0, bow.id);

		// a run ended before any floor is climbed starts again at the first floor
		game.ResetDungeonFloor();
		Assert.Equal(1, game.GetCurrentFloor());
	}
}

// What a start of the game does for the save, without the screens, in a data folder of the tests; the test classes
// that use it derive from it, and after each test their data folders go.
public abstract class TestData : IDisposable
{
	/// <summary>
	/// The value from before any test ran, put back by Dispose.
	/// </summary>
	static readonly string Original = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
	/// <summary>
	/// Every test data folder sits under this one temp folder, and Dispose deletes it whole.
	/// </summary>
	static readonly string Folders = Path.Combine(Path.GetTempPath(), "game-save-tests");

	// An empty data folder; the game reads GAME_DATA_DIR at each use.
	public static void UseDataFolder(string name)
	{
		string folder = Path.Combine(Folders, name);
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
	}

	/// <summary>
	/// xUnit creates the test class for each test and disposes it afterwards, so this runs after
	/// every test.
	/// </summary>
	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Original);
		if (Directory.Exists(Folders)) Directory.Delete(Folders, true);
	}

	// Every object goes, as at a restart; a new manager loads what the data folder holds.
	public static GameDataManager Start()
	{
		Engine.Reset();
		// A PurchaseManager and an EquipmentDatabase are created beside the manager, and an empty
		// conversation list is set, before Init and InitVersion run.
		new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
		GameDataManager data = new GameObject("GameDataManager").AddComponent<GameDataManager>();
		data.equipmentDatabase = new GameObject("EquipmentDatabase").AddComponent<EquipmentDatabase>();
		data.conversationLists = new List<ConversationList>();
		data.Init();
		data.InitVersion();
		return data;
	}
}
