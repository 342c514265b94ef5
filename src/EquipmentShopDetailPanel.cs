/*
 * Shows one equipment item either as a shop offer with a Buy button or as an owned inventory entry
 * with a Sell button. ShowWithBuyButton works from a database Equipment alone. ShowWithSellButton
 * looks up the saved item by inventory index and then its Equipment. Both call UpdateData, which
 * fills the texts and flags a height refresh for the next Update. Hide clears the stored item and
 * equipment, so the next buy view sees no saved item. Selling works only after
 * SetCloseButtonCallback has run, because that method wires Sell to the sell button.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class EquipmentShopDetailPanel: MonoBehaviour
{
    public RectTransform panel;
    public Image icon;
    public Button closeButton;

    public Text equipmentNameText;
    public Text normalStatText;
    public Text enchantedStatText;
    public Text legendaryStatText;

    public Button buyButton;
    public Text buyText;

    public Button sellButton;
    public Image goldIcon;
    public Text sellText;

    public List<RectTransform> childs;

    protected bool updateHeight;
    protected string equipmentKey;
    protected string equipmentType;
    protected Equipment equipment;

    private int inventoryIndex;
    private SavedInventory.SavedEquipment savedEquipment;

    private UnityAction closeButtonCallback;

    /// <summary>
    /// Both buttons share the callback. On the sell button Sell is added first, so the gold and the
    /// inventory change before the callback runs.
    /// </summary>
    public void SetCloseButtonCallback(UnityAction callback)
    {
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(callback);

        sellButton.onClick.RemoveAllListeners();
        sellButton.onClick.AddListener(Sell);
        sellButton.onClick.AddListener(callback);
    }

    void Update()
    {
        if (updateHeight)
        {
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
            updateHeight = false;
        }
    }

    float GetTotalHeight()
    {
        float height = 0f;
        foreach(RectTransform child in childs)
        {
            height += child.sizeDelta.y;
        }
        // Adds 100 of padding to the child heights, so children of 250 and 90 give 340.
        return height + 100f;
    }

    protected void UpdateData()
    {
        icon.sprite = equipment.equipmentSprite;
        equipmentNameText.text = equipment.equipmentName;
        // A null saved item marks a shop offer, so it gets the 0,128,255 colour and its bonus
        // texts stay hidden.
        if (savedEquipment == null || savedEquipment.legendaryStatBonuses.Count == 0) equipmentNameText.color = new Color32(0, 128, 255, 255);
        else if (savedEquipment.legendaryStatBonuses.Count > 0) equipmentNameText.color = new Color32(255, 0, 255, 255);

        normalStatText.text = GameContants.GetStatString(equipment.GetNormalStats());
        enchantedStatText.gameObject.SetActive(false);
        legendaryStatText.gameObject.SetActive(false);
        if (savedEquipment != null)
        {
            string enchantedStat = GameContants.GetStatString(savedEquipment.enchantedStatBonuses);
            enchantedStatText.gameObject.SetActive(enchantedStat.Length > 0);
            enchantedStatText.text = enchantedStat;

            string legendaryStat = GameContants.GetStatString(savedEquipment.legendaryStatBonuses);
            legendaryStatText.gameObject.SetActive(legendaryStat.Length > 0);
            legendaryStatText.text = legendaryStat;
        }
        updateHeight = true;
    }

    private void UpdateSellButton()
    {
        // An equipped item cannot be sold: its button is disabled, the gold icon is hidden and a
        // notice replaces the price.
        sellButton.interactable = !savedEquipment.isEquiped;
        sellButton.gameObject.transform.parent.gameObject.SetActive(true);
        buyButton.gameObject.transform.parent.gameObject.SetActive(false);
        goldIcon.gameObject.SetActive(!savedEquipment.isEquiped);
        if (!savedEquipment.isEquiped)
        {
            sellText.text = string.Format("sell - " + GameContants.NumberToString(equipment.GetSellPrice()));
        }
        else
        {
            sellText.text = "This equipment is being used";
        }
    }

    public virtual void ShowWithBuyButton(Equipment equipment)
    {
        this.equipment = equipment;
        sellButton.gameObject.transform.parent.gameObject.SetActive(false);
        buyButton.gameObject.transform.parent.gameObject.SetActive(true);
        buyText.text = string.Format("Buy - {0}", GameContants.NumberToString(equipment.GetPrice()));
        // The buy button is enabled only when current gold covers the price, and this is checked
        // once when the panel opens.
        buyButton.interactable = GameDataManager.Instance.GetNewSavedGame().GetGold() >= equipment.GetPrice();
        UpdateData();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() =>
        {
        });
    }

    public virtual void ShowWithSellButton(int inventoryIndex)
    {
        SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
        List<SavedInventory.SavedEquipment> inventory = savedInventory.inventory;
        // The index must be inside the inventory list, or the List indexer throws
        // ArgumentOutOfRangeException.
        savedEquipment = inventory[inventoryIndex];
        EquipmentDatabase database = GameDataManager.Instance.equipmentDatabase;
        equipment = database.GetEquipment(savedEquipment);
        // UpdateSellButton and UpdateData both need savedEquipment and equipment, which are set
        // above.
        UpdateSellButton();
        UpdateData();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() =>
        {
        });
    }

    public virtual void Hide()
    {
        savedEquipment = null;
        equipment = null;
        panel.DOAnchorPosY(-1700f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void Sell()
    {
        GameDataManager.Instance.GetSavedInventory().RemoveEquipment(savedEquipment);
        // The price is read from equipment after the saved item is removed, so it depends on
        // equipment still being set from ShowWithSellButton.
        int sellBackPrice = equipment.GetSellPrice();
        GameDataManager.Instance.GetNewSavedGame().ModifyGold(sellBackPrice);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
    }
}
