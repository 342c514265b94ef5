/*
 * Paged view of the saved inventory, 16 items per page. Each slot's background shows the item's
 * rarity. Init wires the slot buttons once, and Show re-reads the inventory, recomputes the page
 * count, clamps the kept page and slides the panel in. Clicking a slot opens the detail panel with
 * a sell button for that inventory index. Its close callback hides the detail panel and calls Show
 * again, so the list reflects any sale.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopInventoryPanel : MonoBehaviour {
    public RectTransform              mainPanel;
    public Transform                  slotPanel;
    public Button                     closeButton;
    public Text                       pageText;
    public Button                     nextButton;
    public Button                     previousButton;
    public EquipmentShopDetailPanel equipmentShopDetailPanel;
    public Sprite                     normalSlotBackground;
    public Sprite                     enchatedSlotBackground;
    public Sprite                     legendarySlotBackground;
    
    /// <summary>
    /// These three lists are parallel, with one entry per child of slotPanel in child order.
    /// </summary>
    private List<Image>  slotIcons;
    private List<Button> slots;
    private List<Image>  slotBackgrounds;
    private int          currentPage;
    private int          maxPage;

    public void Init() {
        currentPage = 0;
        slotIcons   = new List<Image>();
        slots       = new List<Button>();
        slotBackgrounds = new List<Image>();
        // Each child of slotPanel needs an "Icon" child holding an Image, and a Button with an
        // Image on the same object, which serves as the slot background.
        for (int i = 0; i != slotPanel.childCount; i++) {
            var child = slotPanel.GetChild(i);
            var icon  = child.Find("Icon").GetComponent<Image>();
            slotIcons.Add(icon);
            // Each pass copies the index, so every listener gets its own slot number instead of
            // the shared loop variable.
            var slotIndex = i;
            var button  = child.GetComponent<Button>();
            slotBackgrounds.Add(button.GetComponent<Image>());
            // Removes existing listeners so that calling Init again does not stack click handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                ShowEquipmentPanel(slotIndex);
            });
            slots.Add(button);
        }

        foreach (Transform child in slotPanel) { }
    }

    public void Show() {
        var savedInventory = GameDataManager.Instance.GetSavedInventory();
        
        var inventory = savedInventory.inventory;
        Debug.Log("inventory: " + inventory.Count);
        // Rounds up with a minimum of one page: 0 items give 1, 16 give 1, 17 give 2, 32 give 2
        // and 33 give 3.
        maxPage = inventory.Count / 16;

        if (maxPage > 0) {
            if (inventory.Count % (maxPage * 16) > 0) {
                maxPage++;
            }
        }
        else {
            maxPage++;
        }

        // currentPage is kept across Show calls, so returning from the detail panel reopens the
        // same page, or the last page once the page is gone.
        currentPage = Mathf.Min(currentPage, maxPage - 1);
        pageText.text = string.Format("{0}/{1}", currentPage + 1, maxPage);
        UpdatePageButton();
        UpdateInventory();

        gameObject.SetActive(true);
        mainPanel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void UpdatePageButton() {
        // NextPage and PreviousPage do no bounds check of their own. These flags disable the
        // buttons at the ends to keep currentPage within 0 to maxPage-1.
        nextButton.interactable     = currentPage < maxPage - 1;
        previousButton.interactable = currentPage > 0;
    }

    public void UpdateInventory() {
        var savedGame = GameDataManager.Instance.GetSavedInventory();
        var database = GameDataManager.Instance.equipmentDatabase;
        var inventory = savedGame.inventory;
        // Pages advance by 16 items whatever the slot count, so the slot panel should hold 16
        // children to show each item exactly once.
        var startIndex = 16 * currentPage;
        for (int i = 0; i != slotIcons.Count; i++) {
            var inventoryIndex = i + startIndex;
            if (inventoryIndex < inventory.Count) {
                var savedEquipment = inventory[inventoryIndex];
                var equipment = database.GetEquipment(savedEquipment);
                // Legendary is checked before enchanted, so an item that is both gets the
                // legendary background.
                if (equipment.IsLegendary()) {
                    slotBackgrounds[i].sprite = legendarySlotBackground;
                }
                else if (equipment.IsEnchanted()) {
                    slotBackgrounds[i].sprite = enchatedSlotBackground;
                }
                else {
                    slotBackgrounds[i].sprite = normalSlotBackground;
                }
                
                slotIcons[i].sprite = equipment.equipmentSprite;
                slots[i].gameObject.SetActive(true);
            }
            else {
                // Slots past the end of the inventory are hidden, so a short last page shows only
                // its items.
                slots[i].gameObject.SetActive(false);
            }
        }
    }

    public void NextPage() {
        currentPage++;
        pageText.text = string.Format("{0}/{1}", currentPage + 1, maxPage);
        UpdatePageButton();
        UpdateInventory();
    }

    public void PreviousPage() {
        currentPage--;
        Debug.Log("PreviousPage: " + currentPage);
        pageText.text = string.Format("{0}/{1}", currentPage + 1, maxPage);
        UpdatePageButton();
        UpdateInventory();
    }

    /// <summary>
    /// The active flag is what the object ends in after sliding out. Passing true keeps it alive
    /// while the detail panel is in front.
    /// </summary>
    public void Hide(bool active) {
        // Calls ClearInventory on the equipment database each time the panel hides, before the
        // slide-out starts.
        GameDataManager.Instance.equipmentDatabase.ClearInventory();
        mainPanel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_DOWN_TIME)
            .OnComplete(() => { gameObject.SetActive(active); });
    }

    public void SetEnabledCloseButton(bool enable) {
        closeButton.interactable = enable;
    }

    public void ShowEquipmentPanel(int index) {
        var startIndex       = GetStartIndex();
        // Turns a slot into an inventory index, so slot 3 on the second page (currentPage 1) gives
        // 16 + 3 = 19.
        var inventoryIndex = startIndex + index;
        Debug.Log("index: " + index + ", inventory: " + inventoryIndex);
        equipmentShopDetailPanel.SetCloseButtonCallback(HideEquipmentPanel);
        equipmentShopDetailPanel.ShowWithSellButton(inventoryIndex);
        Hide(true);
    }

    private void HideEquipmentPanel() {
        // Returns through Show rather than just sliding back, so the page count is recomputed
        // after a sale and the kept page is clamped.
        equipmentShopDetailPanel.Hide();
        Show();
    }

    private int GetStartIndex() {
        return 16 * currentPage;
    }

    public void SellEquipment() { }
}
