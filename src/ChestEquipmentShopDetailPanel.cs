/*
 * Shows the details of one saved equipment item won from a chest: its name, icon, stat blocks and
 * sell price. Both Show methods store the item, choose which button parent objects are visible,
 * and then call UpdateData. UpdateData fills the texts and raises a flag, and Update applies the
 * height change on the next frame. Callers read back the item, its sell price and which chest it
 * came from through the getters.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestEquipmentShopDetailPanel : MonoBehaviour
{
    public RectTransform panel;
    public Image icon;

    public Text equipmentNameText;
    public Text normalStatText;
    public Text enchantedStatText;
    public Text legendaryStatText;

    public Button sellButton;
    public Text sellText;

    public Button newBonusButton;
    public Text newBonusText;

    public List<RectTransform> childs;

    private bool updateHeight;
    private string equipmentKey;
    private string equipmentType;

    private SavedInventory.SavedEquipment savedEquipment;

    private int sellBackPrice;

    private bool fromMysteriousChest;

    /// <summary>
    /// ShowFromMysteriousChest sets this to true and ShowFromLegendaryChest sets it to false, so it
    /// reflects the most recent Show call.
    /// </summary>
    public bool IsFromMysteriousChest()
    {
        return fromMysteriousChest;
    }

    public SavedInventory.SavedEquipment GetSavedEquipment()
    {
        return savedEquipment;
    }

    /// <summary>
    /// UpdateData computes this value, so it stays 0 until a Show method has run.
    /// </summary>
    public int GetSellBackPrice()
    {
        return sellBackPrice;
    }

    void Update()
    {
        if (updateHeight)
        {
            // Only the height changes and the width is kept. Clearing the flag makes the resize
            // run once for each UpdateData call.
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
            updateHeight = false;
        }
    }

    float GetTotalHeight()
    {
        float height = 0f;
        foreach (RectTransform child in childs)
        {
            height += child.sizeDelta.y;
        }
        // Sums the listed children's heights and adds 100 of padding, so children of 200, 150 and
        // 80 give 530.
        return height + 100f;
    }

    protected void UpdateData()
    {
        Equipment equipment = GameDataManager.Instance.equipmentDatabase.GetEquipment(savedEquipment);
        icon.sprite = equipment.equipmentSprite;
        equipmentNameText.text = equipment.equipmentName;
        // An item with no legendary bonuses gets the 0,128,255 name colour, and an item with one
        // or more gets 255,0,255.
        if (savedEquipment.legendaryStatBonuses.Count == 0) equipmentNameText.color = new Color32(0, 128, 255, 255);
        else if (savedEquipment.legendaryStatBonuses.Count > 0)
        {
            equipmentNameText.color = new Color32(255, 0, 255, 255);
        }
        normalStatText.text = GameContants.GetStatString(equipment.GetNormalStats());
        string enchantedStat = GameContants.GetStatString(equipment.GetEnchantedBonusList());
        // Each bonus block is hidden when its stat string is empty, so an item without bonuses
        // shows no blank text.
        enchantedStatText.gameObject.SetActive(enchantedStat.Length > 0);
        enchantedStatText.text = enchantedStat;

        string legendaryStat = GameContants.GetStatString(equipment.GetLegendaryBonusList());
        legendaryStatText.gameObject.SetActive(legendaryStat.Length > 0);
        legendaryStatText.text = legendaryStat;

        sellBackPrice = equipment.GetSellPrice();
        sellText.text = string.Format("Sell - {0}", GameContants.NumberToString(sellBackPrice));
        updateHeight = true;
    }

    public void ShowFromMysteriousChest(SavedInventory.SavedEquipment savedEquipment, int rank)
    {
        fromMysteriousChest = true;
        this.savedEquipment = savedEquipment;
        // Both action buttons are hidden through their parent objects, so this view only displays
        // the item.
        sellButton.transform.parent.gameObject.SetActive(false);
        newBonusButton.transform.parent.gameObject.SetActive(false);
        UpdateData();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-50f, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() =>
        {
        });
    }

    public void ShowFromLegendaryChest(SavedInventory.SavedEquipment savedEquipment)
    {
        fromMysteriousChest = false;
        this.savedEquipment = savedEquipment;
        newBonusText.text = string.Format("Random new bonus - {0}", GameContants.Values.RANDOM_NEW_STATS_PRICE);
        sellButton.transform.parent.gameObject.SetActive(false);
        // This view offers only the new-bonus action, and its label shows the fixed
        // RANDOM_NEW_STATS_PRICE.
        newBonusButton.transform.parent.gameObject.SetActive(true);
        UpdateData();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-50f, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() =>
        {
        });
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1700f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
