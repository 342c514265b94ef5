/*
 * Drives the Main scene through typed player commands to check the shop, gem shop, chest, selling,
 * free buff, gold factory, upgrade and rune-shop features end to end. Each test calls Start to
 * load the game and obtain the saved-game object, then changes that object directly to set up
 * gold, gems, times or levels. It issues commands through Play and asserts on panels, the save and
 * the inventory. Most tests call Start a second time and check that what they did survived the
 * reload. Party and Inventory are re-read on every access, so they follow each restart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Heyzap;
using Xunit;

// The shop and economy jobs, played from the Main scene as the player builds it.
public class ShopTests : SceneTest
{
	/// <summary>
	/// Slot type string used for every weapon inserted or equipped in the selling test.
	/// </summary>
	static readonly string Weapon = GameContants.EquipmentType.Weapon.Value;

	/// <summary>
	/// Tests do not rely on this constructor's offline flag; each one sets GAME_OFFLINE itself
	/// through Start.
	/// </summary>
	public ShopTests() : base("shop-", offline: false, dataDirMayBeMissing: true) { }

	// The player's input; what the player answers, which must hold no error (unlike SceneTest's, "not clickable"
	// may show: a test looks for it).
	new static string Play(params string[] lines)
	{
		// One writer collects the answers to all lines, so the returned text spans the whole
		// sequence and a test can search it.
		StringWriter answer = new StringWriter();
		foreach (string line in lines)
		{
			// Every line must be accepted by Player.Execute, or the test fails at that line.
			Assert.True(Player.Execute(line, answer));
		}
		Assert.DoesNotContain("error:", answer.ToString());
		// Engine errors are checked once, after all lines have run.
		Assert.Empty(Engine.Errors);
		return answer.ToString();
	}

	// The game started on this data folder, at the party screen with the first tutorial skipped.
	static NewSavedGame Start(bool offline = true)
	{
		// Passing null removes the variable, so an online start leaves no offline flag from an
		// earlier test.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", offline ? "1" : null);
		Assert.True(Player.Start("Main"));
		// Seeded after the scene starts, so the random rolls that follow repeat on every run; the
		// fixed item keys and stat text asserted below depend on this.
		UnityEngine.Random.InitState(11);
		Play("wait 6");
		// Skips the opening conversation only when it shows.
		if (Party.conversationDialog.IsShowing()) Play("click Skip");
		// Tests change this object directly to give gold or gems or to move timestamps, then check
		// it after the next Start.
		return GameDataManager.Instance.GetNewSavedGame();
	}

	/// <summary>
	/// Looked up on each use, so after a restart it returns the new scene's party screen, not a
	/// stale one.
	/// </summary>
	static PartyScreen Party => GameManager.Instance.GetCurrentScreen<PartyScreen>();

	/// <summary>
	/// Also re-read on each use, so checks after a restart see the reloaded inventory.
	/// </summary>
	static SavedInventory Inventory => GameDataManager.Instance.GetSavedInventory();

	[Fact]
	public void MysteriousChestGivesANewItemOfTheChosenTierForGoldOrGems()
	{
		NewSavedGame game = Start();
		Play("tap Merchant", "call PartyScreen.ShowEquipmentShopPanel", "call EquipmentShopPanel.ShowShopPanel Sword");
		MysteriousChestPanel chest = Party.equipmentShopPanel.chestPanel.mysteriousChestPanel;
		Assert.False(chest.openButton.interactable);	// no gold for it

		// With a million gold, one NextRank moves the chest to tier 2, and the button becomes
		// usable.
		game.ModifyGold(1000000);
		Play("call MysteriousChestPanel.NextRank");
		Assert.Equal("Tier 2", chest.tierLimitText.text);
		Assert.True(chest.openButton.interactable);
		// Read before opening because this is the amount the open must deduct.
		long price = chest.GetGoldPrice();
		Play("call EquipmentShopPanel.OpenMysteriousChest true", "wait 1");
		Assert.Equal(1000000 - price, game.GetGold());
		// The new game starts with an empty inventory, so the chest's item is the only one.
		SavedInventory.SavedEquipment sword = Assert.Single(Inventory.inventory);
		// Tier 2 is stored as rank 1, while the key ends in the tier number.
		Assert.Equal(("sword_nm_2", 1), (sword.equipmentKey, sword.equipmentRank));
		Assert.NotEmpty(sword.enchantedStatBonuses);
		Assert.Contains("Name \"" + sword.equipmentName + "\"", Show());
		Assert.Contains("Normal \"Attack Damage: 78 ~ 85\"", Show());	// 28.4 and 30.8 times 2^1.45

		// not enough gems opens the gem shop; with them, the gems pay
		Play("call EquipmentShopPanel.OpenChestAgain", "call EquipmentShopPanel.OpenMysteriousChest false", "wait 1");
		// With no gems, paying by gems opens the gem shop and adds no item.
		Assert.True(Party.gemShopPanel.gameObject.activeSelf);
		Assert.Single(Inventory.inventory);
		game.ModifyGem(100);
		Play("call PartyScreen.CloseGemShopPanel", "call EquipmentShopPanel.OpenMysteriousChest false", "wait 1");
		// With 100 gems given, the second try succeeds and deducts exactly the gem price.
		Assert.Equal(100 - chest.GetGemPrice(), game.GetGem());
		Assert.Equal(2, Inventory.inventory.Count);

		// a ring's tier is the universe's: the rank kept is the tier shown
		Play("call EquipmentShopPanel.OpenChestAgain", "call EquipmentShopPanel.ShowShopPanel Ring");
		// Switching to rings resets the shown tier to 1, and the ring is then stored at rank 0.
		Assert.Equal("Tier 1", chest.tierLimitText.text);
		Play("call EquipmentShopPanel.OpenMysteriousChest true", "wait 1");
		Assert.Equal(0, Inventory.inventory.Last().equipmentRank);

		Start();
		// The restarted game keeps the order of purchase: two swords, then the ring.
		Assert.Equal(new[] { "Sword", "Sword", "Ring" }, Inventory.inventory.Select(e => e.equipmentSubType));
		// The first sword keeps its generated name through the save.
		Assert.Equal(sword.equipmentName, Inventory.inventory[0].equipmentName);
	}

	[Fact]
	public void LegendaryChestAndARerollOfItsBonusesCostGems()
	{
		NewSavedGame game = Start();
		// Gives exactly enough for one legendary chest and one reroll, plus 10, so 10 gems should
		// remain at the end.
		game.ModifyGem(GameContants.Values.LEGENDARY_CHEST_PRICE + GameContants.Values.RANDOM_NEW_STATS_PRICE + 10);
		Play("tap Merchant", "call PartyScreen.ShowEquipmentShopPanel", "call EquipmentShopPanel.ShowShopPanel Bow",
			"call EquipmentShopPanel.OpenLegendaryChestPanel", "wait 1");
		SavedInventory.SavedEquipment bow = Assert.Single(Inventory.inventory);
		Assert.StartsWith("bow_lg_", bow.equipmentKey);
		Assert.NotEmpty(bow.legendaryStatBonuses);
		// Only the chest price has been spent so far.
		Assert.Equal(GameContants.Values.RANDOM_NEW_STATS_PRICE + 10, game.GetGem());

		// The reroll replaces the item rather than editing it, so a changed id shows a new entry.
		int id = bow.id;
		Play("call EquipmentShopPanel.RandomNewBonus", "wait 1");
		bow = Assert.Single(Inventory.inventory);
		Assert.NotEqual(id, bow.id);
		Assert.Equal(10, game.GetGem());
		// The detail panel must show the rerolled bonuses, not the ones from the chest.
		Assert.Equal(GameContants.GetStatString(bow.legendaryStatBonuses), Party.equipmentShopPanel.chestEquipmentDetailPanel.legendaryStatText.text);

		// too few gems for another: the gem shop opens and nothing changes
		Play("call EquipmentShopPanel.RandomNewBonus", "wait 1");
		Assert.True(Party.gemShopPanel.gameObject.activeSelf);
		// The failed reroll leaves the 10 gems untouched.
		Assert.Equal(10, game.GetGem());

		Start();
		// The rerolled bow, not the original, is what was saved.
		Assert.Equal(bow.id, Assert.Single(Inventory.inventory).id);

		// a legendary ring with no attack of its own gets no attack damage bonus
		SavedInventory.SavedEquipment ring = new SavedInventory.SavedEquipment(0, 0, GameContants.RingKey.RingHp.Value,
			GameContants.EquipmentType.RingFirst.Value, GameContants.EquipmentSubType.Ring.Value);
		// Confirms the ring's base stats have no attack, which the loop's check relies on.
		Assert.Equal(0f, GameDataManager.Instance.equipmentDatabase.GetEquipment(ring).GetNormalStats().minAttack.Max);
		// Each pass feeds the previous result back in, so 20 rolls are checked on one ring.
		for (int i = 0; i < 20; i++)
		{
			ring = EquipmentBonusGenerator.GenerateLegendaryBonus(ring);
			Assert.DoesNotContain(ring.legendaryStatBonuses, b => b.key == GameContants.EquipmentBonus.AttackDamage.Value);
		}
	}

	[Fact]
	public void SellingAnItemPaysItsSellPriceButAnEquippedItemStays()
	{
		NewSavedGame game = Start();
		// The sword goes in at index 0 and the dagger at index 1; the dagger is then equipped in
		// slot 0.
		Inventory.InsertToInventory("sword_nm_5", 4, Weapon, GameContants.EquipmentSubType.Sword.Value);
		Inventory.InsertToInventory("dagger_nm_1", 0, Weapon, GameContants.EquipmentSubType.Dagger.Value);
		Inventory.Equip(0, Weapon, Inventory.inventory[1]);
		// The sell price comes from the database entry for the item, for the sword at rank 4.
		long price = GameDataManager.Instance.equipmentDatabase.GetEquipment(Inventory.inventory[0]).GetSellPrice();

		// Slot0 is the sword, which is not equipped.
		Play("tap Merchant", "call PartyScreen.ShowEquipmentShopPanel", "call EquipmentShopPanel.ShowInventoryPanel",
			"click ShopInventory/Slots/Slot0", "wait 1");
		EquipmentShopDetailPanel detail = Party.equipmentShopPanel.shopInventoryPanel.equipmentShopDetailPanel;
		Assert.Equal("sell - " + GameContants.NumberToString(price), detail.sellText.text);
		Play("click ShopEquipmentDetail/SellRow/Sell", "wait 1");
		// Gold before the sale was zero, so after it gold equals the sell price.
		Assert.Equal(price, game.GetGold());
		// Once the sword is gone, the equipped dagger moves up to Slot0.
		Assert.Equal("dagger_nm_1", Assert.Single(Inventory.inventory).equipmentKey);

		Play("click ShopInventory/Slots/Slot0", "wait 1");
		Assert.Equal("This equipment is being used", detail.sellText.text);
		// The sell button is disabled for equipped items, so the click answers "not clickable",
		// which Play allows.
		Assert.Contains("not clickable", Play("click ShopEquipmentDetail/SellRow/Sell"));
		Assert.Single(Inventory.inventory);

		// the shop panel's buy page, as a button that opens it would
		Party.equipmentShopPanel.shopPanel.Show("Sword");
		Play("click Shop/Slots/Slot2", "wait 1");
		Equipment sword = GameDataManager.Instance.equipmentDatabase.GetWeaponByType("Sword").GetNormalWeapon("sword_nm_3");
		// The buy button is usable only when current gold covers the sword's price.
		Assert.Equal(game.GetGold() >= sword.GetPrice(), detail.buyButton.interactable);
		// Adding exactly the price makes the purchase affordable; after buying, gold returns to
		// the sell price.
		game.ModifyGold(sword.GetPrice());
		Play("call ShopPanel.Buy", "wait 1");
		Assert.Equal(price, game.GetGold());

		game = Start();
		// After the restart, the bought sword follows the dagger.
		Assert.Equal(new[] { "dagger_nm_1", "sword_nm_3" }, Inventory.inventory.Select(e => e.equipmentKey));
		Assert.Equal(price, game.GetGold());
	}

	[Fact]
	public void GemPacksNeedAPaidPurchaseAndFreeGemsAVideoEveryFiveMinutes()
	{
		// Online start, so gem packs go through the purchasing path.
		NewSavedGame game = Start(offline: false);
		// The large pack is not completed, so no gems arrive and ads stay enabled.
		Play("call PartyScreen.ShowGemShopPanle", "call GemShopPanel.PurchaseLargeGem", "wait 1");
		Assert.Equal(0, game.GetGem());
		Assert.True(game.IsAdsEnabled());

		// Makes the next purchase complete, so only the small pack is paid.
		UnityPurchasing.CompleteNextPurchaseForTest();
		Play("call GemShopPanel.PurchaseSmallGem", "wait 1");
		Assert.Equal(GameContants.Values.SMALL_GEM, game.GetGem());
		// Any completed purchase turns ads off.
		Assert.False(game.IsAdsEnabled());
		Assert.Equal("450", Party.gemShopPanel.gemText.text);

		GemShopPanel gemShop = Party.gemShopPanel;
		Assert.True(gemShop.freeGemButton.interactable);
		Play("call GemShopPanel.FreeGem", "wait 1");
		Assert.Equal(GameContants.Values.SMALL_GEM + GameContants.Values.FREE_GEM, game.GetGem());
		// The button stays off until MAX_MIN_FREE_GEM minutes have passed since lastFreeGemTime.
		Assert.False(gemShop.freeGemButton.interactable);	// again only after five minutes
		// Moves the last claim one minute past the limit; the panel must be reopened to
		// re-evaluate the button.
		game.lastFreeGemTime = DateTime.Now.AddMinutes(-GameContants.Values.MAX_MIN_FREE_GEM - 1);
		Play("call PartyScreen.CloseGemShopPanel", "wait 1", "call PartyScreen.ShowGemShopPanle");
		Assert.True(gemShop.freeGemButton.interactable);

		game = Start(offline: false);
		// Both paid and free gems, and the ads setting, survive the restart.
		Assert.Equal(GameContants.Values.SMALL_GEM + GameContants.Values.FREE_GEM, game.GetGem());
		Assert.False(game.IsAdsEnabled());
	}

	[Fact]
	public void FreeBuffForAVideoShowsInTheCastleAndLevelsTheNextRun()
	{
		NewSavedGame game = Start();
		// Marks the first fight as done and sets the reached floor to FREE_BUFF_FLOOR, the floor
		// at which the merchant offers the free buff.
		game.FinishTutorial(GameContants.Tutorial.FirstFight.Value);
		game.maxReachedFloor = GameContants.Values.FREE_BUFF_FLOOR;
		Play("tap Knight(Clone)", "call HirePanel.Hire", "wait 1", "call PartyScreen.CloseHirePanel", "wait 1", "tap Merchant");
		Assert.True(Party.merchantMenuPanel.freeBuffButton.activeSelf);

		// a video not watched to the end gives nothing
		HZIncentivizedAd.FailForTest = true;
		Play("call PartyScreen.ShowFreeBuffPanel", "call PartyScreen.WatchVideoForFreeBuff", "wait 1");
		Assert.Equal(0, game.GetFreeBuffCount());

		HZIncentivizedAd.FailForTest = false;
		Play("call PartyScreen.ShowFreeBuffPanel", "call PartyScreen.WatchVideoForFreeBuff", "wait 1");
		// A completed video gives the full MAX_FREE_BUFF count, lights the castle's warp-gate
		// effect and hides the offer.
		Assert.Equal(GameContants.Values.MAX_FREE_BUFF, game.GetFreeBuffCount());
		Assert.True(GameManager.Instance.GetCastle().GetWarpGate().freeBuffEffects[0].activeSelf);
		Assert.False(Party.merchantMenuPanel.freeBuffButton.activeSelf);

		Play("call PartyScreen.CloseMerchantPanel", "call PartyScreen.StartGameButton", "wait 8");
		// In the run started next, the knight is above its saved level by
		// MAX_HERO_LEVEL_FROM_FREE_BUFF.
		Assert.Equal(game.GetHeroLevel(GameContants.HeroClass.Knight.Value) + GameContants.Values.MAX_HERO_LEVEL_FROM_FREE_BUFF,
			GameplayManager.Instance.heroes[0].level);
	}

	[Fact]
	public void GoldFactoryGivesTheGoldMadeSinceTheLastTakeOrTwiceForAVideo()
	{
		NewSavedGame game = Start();
		Play("tap Merchant");
		Assert.False(Party.merchantMenuPanel.goldFactoryButton.interactable);	// no offline gold level yet

		// Gives level 1 of the offline-gold upgrade and backdates the factory ten minutes.
		game.partyUpgradeLevels[GameContants.PartyUpgrade.OfflineGoldBonus.Value] = 1;
		game.goldFactoryTime = DateTime.Now.AddMinutes(-10);
		Play("call PartyScreen.CloseMerchantPanel", "wait 1", "tap Merchant", "call PartyScreen.ShowGoldFactoryPanel");
		// Ten minutes at level 1 shows 500 made out of a limit of 3.00K, the limit
		// GetGoldFactoryLimit returns below.
		Assert.Equal("500/3.00K", Party.goldFactoryPanel.goldText.text);
		Play("call PartyScreen.TakeGoldFromFactory false", "wait 1");
		Assert.Equal(500, game.GetGold());

		Play("call PartyScreen.ShowGoldFactoryPanel");
		// Taking gold resets the factory time, so nothing is available straight after.
		Assert.False(Party.goldFactoryPanel.takeGoldButton.interactable);	// nothing made since
		game.goldFactoryTime = DateTime.Now.AddMinutes(-10);
		Play("call PartyScreen.CloseGoldFactoryPanel", "call PartyScreen.ShowGoldFactoryPanel", "call PartyScreen.WatchVideoForGoldFactory", "wait 1");
		// A second ten minutes makes 500 again; the video doubles it to 1000, so 500 plus 1000
		// gives 1500.
		Assert.Equal(1500, game.GetGold());
		Assert.Equal("1.50K", Party.goldText.text);

		game = Start();
		Assert.Equal(1500, game.GetGold());
		// The factory time saved is the time of the last take, within the last minute.
		Assert.True(DateTime.Now.Subtract(game.GetGoldFactoryTime()).TotalMinutes < 1);
	}

	[Fact]
	public void PartyUpgradesForGoldTakeEffectAndAnUnpaidPurchaseMaxesNone()
	{
		NewSavedGame game = Start(offline: false);
		game.ModifyGold(100000);
		// Unlocks the Thief before the upgrades are bought.
		game.UnlockHero(GameContants.HeroClass.Thief.Value);
		// Skip closes the upgrade tutorial.
		Play("tap Merchant", "call PartyScreen.OpenPartyUpgradePanel", "click Skip");
		UpgradePanel panel = Party.partyUpgradePanel;
		for (int i = 0; i < panel.upgradeItems.Count; i++)
		{
			// Buys one gold level for each item in panel order.
			Play("call UpgradePanel.ClickItem " + i, "call UpgradePanel.LevelUpGoldButton");
			// Item 1 reads level 2 after its single purchase; every other item reads level 1.
			Assert.Equal(i == 1 ? 2 : 1, game.GetUpgradeLevel(panel.upgradeItems[i].GetUpgradeType()));
		}
		// The cost of each purchase is subtracted in panel order.
		Assert.Equal(100000 - 150 - 1414 - 2000 - 1000 - 2500 - 20000, game.GetGold());

		Assert.True(Party.refreshButton.gameObject.activeSelf);
		// With the upgrades applied, the castle offers two random heroes to unlock.
		Assert.Equal(2, GameManager.Instance.GetCastle().GetRandomUnlockHeroes().Count);
		Assert.Equal(1135 - 6 - 51, GameContants.GetHeroUpgradePrice(10));	// less 6 and 4.5%
		Assert.Equal(3000, GameContants.GetGoldFactoryLimit());
		// Recomputed from the upgrade levels with a zero argument, so the static values reflect
		// the levels just bought.
		GameContants.UpdateGameSpeedBonus(0);
		Assert.Equal(0.35f, GameContants.Values.GAME_SPEED_BONUS, 3);
		GameContants.UpdateBonusGold(0);
		Assert.Equal(0.6f, GameContants.Values.BONUS_GOLD, 3);

		// not enough gold for the next level, and the purchase that would max it is unpaid
		game.ModifyGold(-game.GetGold());
		// Item 5 is the game-speed upgrade, as the level check below shows.
		Play("call UpgradePanel.ClickItem 5");
		Assert.False(panel.upgradeGoldButton.interactable);
		Assert.True(panel.upgradeIAPButton.interactable);
		// MaxLevel starts a purchase that is never completed, so the level stays at 1.
		Play("call UpgradePanel.MaxLevel", "wait 1");
		Assert.Equal(1, game.GetUpgradeLevel(GameContants.PartyUpgrade.GameSpeed.Value));

		game = Start(offline: false);
		// The hero-pool level and the refresh button both survive the restart.
		Assert.Equal(2, game.GetUpgradeLevel(GameContants.PartyUpgrade.HeroPool.Value));
		Assert.True(Party.refreshButton.gameObject.activeSelf);
	}

	[Fact]
	public void MasteryPanelOpensAndItsGoldUpgradesWork()
	{
		NewSavedGame game = Start();
		// With 10 gold, two physical-damage levels cost 2 in total, leaving 8.
		game.ModifyGold(10);
		Play("tap Merchant", "call PartyScreen.OpenMasteryUpgradePanel", "wait 1");
		UpgradePanel mastery = Party.masteryUpgradePanel;
		Assert.True(mastery.gameObject.activeSelf);
		// The mastery panel has no paid max-level button.
		Assert.False(mastery.upgradeIAPButton.gameObject.activeSelf);
		Assert.Equal("Increase Physical Damage (LV.0)", mastery.upgradeItemDescriptionText.text);

		Play("call UpgradePanel.LevelUpGoldButton", "call UpgradePanel.LevelUpGoldButton");
		Assert.Equal(2, game.GetUpgradeLevel(GameContants.MasteryUpgrade.PhysicalDamage.Value));
		Assert.Equal(8, game.GetGold());
		Assert.Equal("Increase Physical Damage (LV.2)", mastery.upgradeItemDescriptionText.text);

		Start();
		Assert.Equal(2, GameDataManager.Instance.GetNewSavedGame().GetUpgradeLevel(GameContants.MasteryUpgrade.PhysicalDamage.Value));
	}

	[Fact]
	public void RuneShopOverlayShowsEachRuneAndClosingUnpausesTheRun()
	{
		NewSavedGame game = Start();
		game.FinishTutorial(GameContants.Tutorial.FirstFight.Value);
		// Starts the knight's first run, then opens the rune shop from the gameplay screen.
		Play("tap Knight(Clone)", "call HirePanel.Hire", "wait 1", "call PartyScreen.StartGameButton", "wait 8", "click Shop", "wait 1");
		ShopScreen shop = GameManager.Instance.gameplayScreen.shopScreen;
		Assert.True(shop.gameObject.activeSelf);
		RuneShopItem[] items = shop.GetComponentsInChildren<RuneShopItem>();
		// One shop item for each rune type except NONE, in the dictionary's key order, with each
		// item showing its prefab's full name.
		Assert.Equal(GameContants.RUNE_NAME.Keys.Where(k => k != GameContants.RUNE_TYPE.NONE)
			.Select(k => RunePrefabManager.Instance.GetRunePrefab(k).fullName), items.Select(i => i.runeNameText.text));
		Assert.Equal("Adds critical chance\n1%", items[1].runeDetailText.text);

		// paused: the floor stands still until the overlay closes
		Vector3[] at = GameplayManager.Instance.heroes.Select(h => h.transform.position).ToArray();
		Play("wait 5");
		Assert.Equal(at, GameplayManager.Instance.heroes.Select(h => h.transform.position));
		Play("click ShopScreen/Close", "wait 5");
		Assert.False(shop.gameObject.activeSelf);
		// After the overlay closes, five seconds of play move at least one hero.
		Assert.NotEqual(at, GameplayManager.Instance.heroes.Select(h => h.transform.position));
	}

	[Fact]
	public void ChestPanelsReopenedAfterAHideShowAgain()
	{
		NewSavedGame game = Start();
		game.ModifyGold(1000000);
		// Given a million gold, so the chest can be opened.
		ChestPanel chest = Party.equipmentShopPanel.chestPanel;
		// reopened before the slide-down ends, with a key and without
		Play("tap Merchant", "call PartyScreen.ShowEquipmentShopPanel", "call EquipmentShopPanel.ShowShopPanel Sword", "wait 1",
			"call EquipmentShopPanel.HideShopPanel", "call EquipmentShopPanel.ShowShopPanel Sword", "wait 1");
		Assert.True(chest.gameObject.activeSelf);
		// After a chest is opened and its detail panel closed, the chest panel must still show.
		Play("call EquipmentShopPanel.OpenMysteriousChest true", "call EquipmentShopPanel.CloseChestEquipmentDetailPanel", "wait 1");
		Assert.True(chest.gameObject.activeSelf);

		// the shop panel's chest panels, closed and opened again as its buttons would
		Party.equipmentShopPanel.shopPanel.Show("Sword");
		Play("call ShopPanel.ShowMysteriousChestPanel", "call ShopPanel.CloseMysteriousChestPanel", "wait 1", "call ShopPanel.ShowMysteriousChestPanel",
			"call ShopPanel.ShowLegendaryChestPanel", "call ShopPanel.CloseLegendaryChestPanel", "wait 1", "call ShopPanel.ShowLegendaryChestPanel", "wait 1");
		Assert.True(chest.mysteriousChestPanel.gameObject.activeSelf);
		// Both chest panels end at y 0, not left partway through a slide.
		Assert.Equal(0f, chest.mysteriousChestPanel.panel.anchoredPosition.y);
		Assert.True(chest.legendarychestPanel.gameObject.activeSelf);
		Assert.Equal(0f, chest.legendarychestPanel.panel.anchoredPosition.y);
	}
}
