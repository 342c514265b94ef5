/*
 * Shop for one equipment type named by equipmentKey. It lists that type's normal equipment in
 * pages of 16 and leads to mysterious and legendary chest panels and their result panel. Each
 * sub-panel opens by sliding this panel out with Hide(true), and closes with Show(equipmentKey),
 * which reloads the list and returns to page one. Purchases and chest openings change gold and the
 * saved inventory directly, then show a detail panel with the result.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour {
    
    
    public RectTransform            panel;
    public Transform                slotPanel;
    public Button                   closeButton;
    public Text                     equipmentText;
    public Text                     pageText;
    public Button                   nextButton;
    public Button                   previousButton;
    public EquipmentShopDetailPanel equipmentShopDetailPanel;
    public ChestEquipmentShopDetailPanel chestEquipmentDetailPanel;
    public MysteriousChestPanel mysteriousChestPanel;
    public MysteriousChestListPanel mysteriousChestListPanel;
    public LegendaryChestPanel legendaryChestPanel;

    /// <summary>
    /// slotIcons and slots are parallel, with one entry per child of slotPanel in child order.
    /// </summary>
    private List<Image>     slotIcons;
    private List<Button>    slots;
    /// <summary>
    /// equipments holds the normal items listed on the pages. It is also the pool the mysterious
    /// chest draws from.
    /// </summary>
    private List<Equipment> equipments;
    private List<Equipment> legendaryEquipments;
    private string          equipmentKey;
    private int currentPage;
    private int maxPage;

    private int partySlotIndex;

    /// <summary>
    /// Set when a slot is clicked, and read by Buy to know what is being bought.
    /// </summary>
    private Equipment currentSelectedEquipment;

    public void Init() {
        currentPage = 0;
        slotIcons   = new List<Image>();
        slots       = new List<Button>();
        for (int i = 0; i != slotPanel.childCount; i++) {
            var child = slotPanel.GetChild(i);
            var icon  = child.Find("Icon").GetComponent<Image>();
            slotIcons.Add(icon);
            // Each pass copies the index, so every listener gets its own slot number instead of
            // the shared loop variable.
            var slotIndex = i;
            var button  = child.GetComponent<Button>();
            // Removes existing listeners so that calling Init again does not stack click handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                ShowEquipmentPanel(slotIndex);
            });
            slots.Add(button);
        }

        foreach (Transform child in slotPanel) { }
        
        mysteriousChestListPanel.Init();
    }

    /// <summary>
    /// Reloads the list for the key on every call. Because UpdateData resets currentPage, returning
    /// from any sub-panel lands on the first page.
    /// </summary>
    public void Show(string equipmentKey) {
        this.equipmentKey = equipmentKey;
        UpdateData();
        gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);
        
        panel.DOAnchorPosY(-30, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    /// <summary>
    /// The active flag is what the object ends in after sliding out. Passing true keeps it alive
    /// behind a sub-panel.
    /// </summary>
    public void Hide(bool active) {
        panel.DOAnchorPosY(-880, GameContants.Values.PANEL_MOVE_DOWN_TIME)
            .OnComplete(() => { gameObject.SetActive(active); });
    }

    public void ShowMysteriousChestPanel() {
        Hide(true);
        mysteriousChestPanel.Show(equipmentKey, false);
    }
    
    public void CloseMysteriousChestPanel() {
        Show(equipmentKey);
        mysteriousChestPanel.Hide();
    }
    
    public void ShowMysteriousChestListPanel() {
        Hide(true);
        mysteriousChestListPanel.Show();
    }

    public void CloseMysteriousChestListPanel() {
        Show(equipmentKey);
        mysteriousChestListPanel.Hide();
    }

    public void ShowLegendaryChestPanel() {
        Hide(true);
        legendaryChestPanel.Show(equipmentKey);
    }

    /// <summary>
    /// Here the chest panel hides before the shop is shown again, the reverse of the other Close
    /// methods.
    /// </summary>
    public void CloseLegendaryChestPanel() {
        legendaryChestPanel.Hide();
        Show(equipmentKey);
    }

    private void UpdateData() {
        var database = GameDataManager.Instance.equipmentDatabase;
        var allEquipment = database.GetWeaponByType(equipmentKey);
        equipments = allEquipment.GetAllNormalEquipment();
        legendaryEquipments = allEquipment.GetAllLegendaryEquipment();

        // Rounds up with a minimum of one page: 0 items give 1, 16 give 1, 17 give 2 and 33 give
        // 3.
        maxPage = equipments.Count / 16;

        if (maxPage > 0) {
            if (equipments.Count % (maxPage * 16) > 0) {
                maxPage++;
            }
        }
        else {
            maxPage++;
        }

        currentPage = 0;
        UpdatePageText();
        equipmentText.text = equipmentKey;
        UpdatePageButton();
        UpdateSlot();
    }

    public void UpdatePageButton() {
        // NextPage and PreviousPage do no bounds check of their own. These flags disable the
        // buttons at the ends to keep currentPage within 0 to maxPage-1.
        nextButton.interactable     = currentPage < maxPage - 1;
        previousButton.interactable = currentPage > 0;
    }

    public void UpdateSlot() {
        // Pages advance by 16 items whatever the slot count, so the slot panel should hold 16
        // children to show each item exactly once.
        var startIndex = 16 * currentPage;
        for (int i = 0; i != slotIcons.Count; i++) {
            var index = i + startIndex;
            if (index < equipments.Count) {
                var equipment = equipments[index];
                slotIcons[i].sprite = equipment.equipmentSprite;
                slots[i].gameObject.SetActive(true);
            }
            else {
                // Slots past the end of the list are hidden, so a short last page shows only its
                // items.
                slots[i].gameObject.SetActive(false);
            }
        }
    }

    private void UpdatePageText() {
        pageText.text = string.Format("{0}/{1}", currentPage + 1, maxPage);
    }

    public void NextPage() {
        currentPage++;
        UpdatePageText();
        UpdatePageButton();
        UpdateSlot();
    }

    public void PreviousPage() {
        currentPage--;
        Debug.Log("PreviousPage: " + currentPage);
        UpdatePageText();
        UpdatePageButton();
        UpdateSlot();
    }
    
    public void SetEnabledCloseButton(bool enable) {
        closeButton.interactable = enable;
    }

    public void ShowEquipmentPanel(int index) {
        Hide(true);
        var startIndex = GetStartIndex();
        // Turns a slot into a list index, so slot 5 on the second page (currentPage 1) gives 16 +
        // 5 = 21.
        var equipmentIndex = startIndex + index;
        currentSelectedEquipment = equipments[equipmentIndex];
        equipmentShopDetailPanel.SetCloseButtonCallback(HideEquipmentDetailPanel);
        equipmentShopDetailPanel.ShowWithBuyButton(currentSelectedEquipment);
    }

    private void HideEquipmentDetailPanel() {
        Show(equipmentKey);
        equipmentShopDetailPanel.Hide();
    }
    
    public void CloseChestEquipmentDetailPanel() {
        Show(equipmentKey);
        chestEquipmentDetailPanel.Hide();
    }

    private int GetStartIndex() {
        return 16 * currentPage;
    }

    public void Buy() {
        // Charges the item picked by the last ShowEquipmentPanel and adds it to the saved
        // inventory, then goes back to the list.
        GameDataManager.Instance.GetNewSavedGame().ModifyGold(-currentSelectedEquipment.GetPrice());
        GameDataManager.Instance.GetSavedInventory().InsertToInventory(currentSelectedEquipment);
        equipmentShopDetailPanel.Hide();
        Show(equipmentKey);
        Debug.Log("Buy: " + currentSelectedEquipment.equipmentKey);
    }

    public void OpenMysteriousChest() {
        // Rank and price come from the chest panel's current choice. The gold is taken before the
        // item is drawn.
        var rank = mysteriousChestPanel.GetCurrentRank();
        var price = mysteriousChestPanel.GetGoldPrice();
        GameDataManager.Instance.GetNewSavedGame().ModifyGold(-price);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
        
        var enchantedEquipmentSaved = GameDataManager.Instance.GetSavedInventory()
            .InsertToInventoryFromMysteriousChest(equipments, rank);
        mysteriousChestPanel.Hide();
        
        chestEquipmentDetailPanel.ShowFromMysteriousChest(enchantedEquipmentSaved, rank);
    }

    public void SellEnchantedEquipment() {
        // Reads the saved item from the result panel, removes it from the inventory and refunds
        // its sell-back price.
        var equipmentSaved = chestEquipmentDetailPanel.GetSavedEquipment();
        GameDataManager.Instance.GetSavedInventory().RemoveEquipment(equipmentSaved);
        
        var price = chestEquipmentDetailPanel.GetSellBackPrice();
        GameDataManager.Instance.GetNewSavedGame().ModifyGold(price);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
        CloseChestEquipmentDetailPanel();
    }

    public void OpenLegendaryChestPanel() {
        
        var database  = GameDataManager.Instance.equipmentDatabase;
        // Reloads both lists for the current key, so the legendary draw does not rely on an
        // earlier UpdateData.
        var allEquipment = database.GetWeaponByType(equipmentKey);
        equipments          = allEquipment.GetAllNormalEquipment();
        legendaryEquipments = allEquipment.GetAllLegendaryEquipment();
        
        var equipmentSaved = GameDataManager.Instance.GetSavedInventory()
            .InsertToInventoryFromLegendaryChest(legendaryEquipments);
        legendaryChestPanel.Hide();
        
        chestEquipmentDetailPanel.ShowFromLegendaryChest(equipmentSaved);
    }

    public void RandomNewBonus() {
        var savedEquipment = chestEquipmentDetailPanel.GetSavedEquipment();
        // The re-rolled item replaces the local reference, so the reopened panel shows the new
        // bonuses.
        savedEquipment = GameDataManager.Instance.GetSavedInventory().RandomNewBonuses(savedEquipment);
        chestEquipmentDetailPanel.Hide();
        
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() => {
            chestEquipmentDetailPanel.ShowFromLegendaryChest(savedEquipment);
        });
        // Waits as long as the slide-down animation before reopening through
        // ShowFromLegendaryChest with the updated item.
        sequence.SetDelay(GameContants.Values.PANEL_MOVE_DOWN_TIME);
        sequence.Play();
        
    }

    public void OpenChestAgain() {
        chestEquipmentDetailPanel.Hide();
        // Sends the player back to whichever chest produced the item on display.
        if (chestEquipmentDetailPanel.IsFromMysteriousChest()) {
            ShowMysteriousChestPanel();
        }
        else {
            ShowLegendaryChestPanel();
        }
    }
}
