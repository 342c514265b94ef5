/*
 * Drives the equipment shop screen: it slides its own panel in and out, switches to the chest,
 * inventory and chest-detail panels, and carries out chest purchases, selling and bonus rerolls.
 * ShowShopPanel stores the chosen equipment key, and every later chest open, reroll and analytics
 * call reads it, so it must run before OpenMysteriousChest, OpenLegendaryChestPanel or
 * RandomNewBonus. Each chest purchase takes currency from the saved game, refreshes the party
 * screen's counter, adds the new item to the saved inventory, then hides the chest panel and hands
 * the item to the detail panel. When gems are short, the gem shop opens instead and no gems are
 * taken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EquipmentShopPanel : MonoBehaviour
{
    public RectTransform panel;
    public ShopPanel shopPanel;
    public ShopInventoryPanel shopInventoryPanel;
    public ChestPanel chestPanel;
    public ChestEquipmentShopDetailPanel chestEquipmentDetailPanel;
    
    /// <summary>
    /// Key of the equipment type picked in ShowShopPanel; it stays null until that method runs.
    /// </summary>
    private string currentSelectedEquipmentKey;

    /// <summary>
    /// Only the shop and inventory child panels are initialised here, not the chest panels.
    /// </summary>
    public void Init() {
        shopPanel.Init();
        shopInventoryPanel.Init();
    }

    public void Show() {
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        // Slides the panel up to y = 0; the true flag snaps the tween to whole pixels.
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true);
    }

    /// <summary>
    /// Slides the panel down to y = -1550 and sets the active state only when the tween completes.
    /// Hide(true) moves the panel off screen but leaves it enabled, and Hide(false) also disables
    /// it.
    /// </summary>
    public void Hide(bool active) {
        panel.DOAnchorPosY(-1550, GameContants.Values.PANEL_MOVE_DOWN_TIME, true)
            .OnComplete(() => { gameObject.SetActive(active); });
    }

    /// <summary>
    /// Opens the chest panel for one equipment type and slides this panel away, keeping it active
    /// so Show can bring it back.
    /// </summary>
    public void ShowShopPanel(string equipmentKey) {
        currentSelectedEquipmentKey = equipmentKey;
    	chestPanel.Show(equipmentKey);
        Hide(true);
    }

    public void HideShopPanel() {
    	chestPanel.Hide();
        Show();
    }

    public void ShowInventoryPanel() {
        shopInventoryPanel.Show();
        Hide(true);
    }

    public void HideInventoryPanel() {
        shopInventoryPanel.Hide(false);
        Show();
    }

    /// <summary>
    /// Returns from the item detail view to the chest panel.
    /// </summary>
    public void CloseChestEquipmentDetailPanel() {
    	chestPanel.Show();
    	chestEquipmentDetailPanel.Hide();
    }

    /// <summary>
    /// Buys one mysterious chest and adds a normal item of the selected type. With gems, the price
    /// is checked first; a shortfall opens the gem shop and returns before anything changes. With
    /// gold, the gold price is subtracted and the gold counter refreshed.
    /// </summary>
    public void OpenMysteriousChest(bool isUsingGold) {
        NewSavedGame newSavedGame = GameDataManager.Instance.GetNewSavedGame();
    	if (!isUsingGold) {
    		int price = chestPanel.GetMysteriousChestGemPrice();
	        if (newSavedGame.GetGem() < price) {
	            GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowGemShopPanle();
	            return;
	        }

	        newSavedGame.ModifyGem(-price);
	        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGem();
    	} else {
            long price = chestPanel.GetMysteriousChestGoldPrice();
            newSavedGame.ModifyGold(-price);
            GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
        }

        SoundManager.Instance.Play("Magic_Game_Treasure_3");
        EquipmentDatabase equipmentDatabase = GameDataManager.Instance.equipmentDatabase;
        // The pool is the normal items of the chosen type; which one is drawn is decided inside
        // the inventory call.
        EquipmentList equipmentList = equipmentDatabase.GetWeaponByType(currentSelectedEquipmentKey);   
        List<Equipment> allNormalWeapons = equipmentList.GetAllNormalEquipment();
        bool isRing = currentSelectedEquipmentKey.Equals(GameContants.EquipmentSubType.Ring.Value);
        // Rings take their rank from the player's current universe minus 1, the tier the chest
        // panel shows; other equipment uses the rank shown on the chest panel.
        int rank = isRing? GameDataManager.Instance.GetNewSavedGame().currentUniverse - 1 : chestPanel.GetCurrentMysteriousChestRank();
        // Rings use their own insert method; both return the saved entry that the detail panel and
        // analytics read next.
        SavedInventory.SavedEquipment savedEquipment = 
            isRing? GameDataManager.Instance.GetSavedInventory().InsertRingToInventoryFromMysteriousChest(allNormalWeapons, rank)
                  : GameDataManager.Instance.GetSavedInventory().InsertToInventoryFromMysteriousChest(allNormalWeapons, rank);
        chestPanel.Hide();
        chestEquipmentDetailPanel.ShowFromMysteriousChest(savedEquipment, rank);
        // Analytics gets the rank stored on the saved entry, not the local rank value.
        AnalyticHelper.TrackPurchaseMysteriousChest(currentSelectedEquipmentKey, savedEquipment.equipmentRank, isUsingGold);
    }

    /// <summary>
    /// Removes the item shown in the detail panel from the inventory, credits its sell-back price
    /// in gold, then returns to the chest panel.
    /// </summary>
    public void SellEnchantedEquipment() {
        SoundManager.Instance.Play("sell_buy_item");
        SavedInventory.SavedEquipment savedEquipment = chestEquipmentDetailPanel.GetSavedEquipment();
        GameDataManager.Instance.GetSavedInventory().RemoveEquipment(savedEquipment);
        int sellBackPrice = chestEquipmentDetailPanel.GetSellBackPrice();
        GameDataManager.Instance.GetNewSavedGame().ModifyGold(sellBackPrice);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();

		chestPanel.Show();
		chestEquipmentDetailPanel.Hide();
    }

    /// <summary>
    /// Charges the fixed gem price only when the balance is at least that price, so a balance
    /// exactly equal to the price goes through and leaves 0 gems. Otherwise the gem shop opens.
    /// </summary>
    public void OpenLegendaryChestPanel() {
        long gem = GameDataManager.Instance.GetNewSavedGame().GetGem();
        if (gem >= GameContants.Values.LEGENDARY_CHEST_PRICE) {
            GameDataManager.Instance.GetNewSavedGame().ModifyGem(-GameContants.Values.LEGENDARY_CHEST_PRICE);
            GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGem();

            SoundManager.Instance.Play("Magic_Game_Treasure_3");
            EquipmentDatabase equipmentDatabase = GameDataManager.Instance.equipmentDatabase;
            EquipmentList equipmentList = equipmentDatabase.GetWeaponByType(currentSelectedEquipmentKey);   
            List<Equipment> allLegendaryWeapons = equipmentList.GetAllLegendaryEquipment();
            SavedInventory.SavedEquipment savedEquipment = GameDataManager.Instance.GetSavedInventory().InsertToInventoryFromLegendaryChest(allLegendaryWeapons);
            chestPanel.Hide();
            chestEquipmentDetailPanel.ShowFromLegendaryChest(savedEquipment);
            AnalyticHelper.TrackPurchaseLegendaryChest(currentSelectedEquipmentKey, savedEquipment.equipmentRank);
        } else {
            GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowGemShopPanle();
        }
    }

    /// <summary>
    /// Rerolls the bonuses of the item on the detail panel for a fixed gem price, with the same
    /// balance check as the legendary chest.
    /// </summary>
    public void RandomNewBonus() {
        long gem = GameDataManager.Instance.GetNewSavedGame().GetGem();
        if (gem >= GameContants.Values.RANDOM_NEW_STATS_PRICE) {
            GameDataManager.Instance.GetNewSavedGame().ModifyGem(-GameContants.Values.RANDOM_NEW_STATS_PRICE);
            GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGem();

            SoundManager.Instance.Play("Magic_Game_Treasure_3");
            SavedInventory.SavedEquipment oldData = chestEquipmentDetailPanel.GetSavedEquipment();
            SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
            // The old entry leaves the inventory before RandomNewBonuses builds a new one from its
            // data.
            savedInventory.RemoveEquipment(oldData);
            SavedInventory.SavedEquipment savedEquipment = savedInventory.RandomNewBonuses(oldData);
            chestEquipmentDetailPanel.Hide();
            // The detail panel reopens with the new item after PANEL_MOVE_DOWN_TIME, the same time
            // the slide-down tweens use, so its hide finishes first.
            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendCallback(() => {
                chestEquipmentDetailPanel.ShowFromLegendaryChest(savedEquipment);
            });
            mySequence.SetDelay(GameContants.Values.PANEL_MOVE_DOWN_TIME);
            mySequence.Play();
            AnalyticHelper.TrackRandomNewStatsForLegendaryWeapon(currentSelectedEquipmentKey, savedEquipment.equipmentRank);
        } else {
            GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowGemShopPanle();
        }
    }

    /// <summary>
    /// Closes the detail view and returns to the chest panel so another chest can be opened.
    /// </summary>
    public void OpenChestAgain() {
		chestEquipmentDetailPanel.Hide();
		chestPanel.Show();
    }
}
