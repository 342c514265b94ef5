/*
 * Shows one saved equipment item for a party slot and turns its single button into an Equip or a
 * Remove action. The caller sets the equip and remove listeners first. It then opens the panel
 * with ShowWithEquipButton or ShowWithRemoveButton, which rewire the button and call Show to fill
 * the texts and slide the panel in. A button press changes the saved inventory, hides the panel
 * and then runs the caller's listener. The panel height is recomputed on the next Update.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EquipmentDetailPanel : MonoBehaviour
{
    public RectTransform panel;
    public Image icon;
    public Text equipmentNameText;
    public Text normalStatText;
    public Text enchantedStatText;
    public Text legendaryStatText;

    public Button equipmentButton;
    public Text equipText;

    public List<RectTransform> childs;

    private bool updateHeight;
    private int partySlotIndex;
    private string equipmentType;
    private SavedInventory.SavedEquipment savedEquipment;
    
    private UnityAction onEquipedListener;
    private UnityAction onRemovedListener;

    /// <summary>
    /// A ShowWith method captures the listener when it wires the button, so the listener must be
    /// set before that call. Setting it later affects only the next open.
    /// </summary>
    public void SetOnEquipedListener(UnityAction onEquipedListener)
    {
        this.onEquipedListener = onEquipedListener;
    }

    public void SetOnRemovedListener(UnityAction onRemovedListener)
    {
        this.onRemovedListener = onRemovedListener;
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
        foreach (RectTransform child in childs)
        {
            height += child.sizeDelta.y;
        }
        // Adds 100 of padding to the child heights, so children of 300 and 120 give 520.
        return height + 100f;
    }

    public void ShowWithEquipButton(int partySlotIndex, string equipmentType, SavedInventory.SavedEquipment savedEquipment)
    {
        this.equipmentType = equipmentType;
        equipText.text = "Equip";
        // Clearing first stops actions from earlier opens from piling up. Equip is added before
        // the caller's listener, so the inventory has already changed when that listener runs.
        equipmentButton.onClick.RemoveAllListeners();
        equipmentButton.onClick.AddListener(Equip);
        equipmentButton.onClick.AddListener(onEquipedListener);
        Show(partySlotIndex, savedEquipment);
    }

    public void ShowWithRemoveButton(int partySlotIndex, string equipmentType, SavedInventory.SavedEquipment savedEquipment)
    {
        this.equipmentType = equipmentType;
        equipText.text = "Remove";
        equipmentButton.onClick.RemoveAllListeners();
        equipmentButton.onClick.AddListener(Remove);
        equipmentButton.onClick.AddListener(onRemovedListener);
        Show(partySlotIndex, savedEquipment);
    }

    /// <summary>
    /// When called directly, this keeps whatever button listeners and equipmentType the last
    /// ShowWith call set.
    /// </summary>
    public void Show(int partySlotIndex, SavedInventory.SavedEquipment savedEquipment)
    {
        SoundManager.Instance.PlayOpenWindowSound();
        this.partySlotIndex = partySlotIndex;
        this.savedEquipment = savedEquipment;
        EquipmentDatabase database = GameDataManager.Instance.equipmentDatabase;
        Equipment equipment = database.GetEquipment(savedEquipment.equipmentSubType, savedEquipment.equipmentKey);
        equipment.ApplyBonusStats(savedEquipment);
        updateHeight = true;
        icon.sprite = equipment.equipmentSprite;
        // The name and the enchanted and legendary texts come from the saved item. The icon and
        // the normal stats come from the database entry.
        equipmentNameText.text = savedEquipment.equipmentName;
        if (savedEquipment.legendaryStatBonuses.Count == 0) equipmentNameText.color = new Color32(0, 128, 255, 255);
        else if(savedEquipment.legendaryStatBonuses.Count > 0) equipmentNameText.color = new Color32(255, 0, 255, 255);

        normalStatText.text = GameContants.GetStatString(equipment.GetNormalStats());
        string enchantedStat = GameContants.GetStatString(savedEquipment.enchantedStatBonuses);
        enchantedStatText.gameObject.SetActive(enchantedStat.Length > 0);
        enchantedStatText.text = enchantedStat;

        string legendaryStat = GameContants.GetStatString(savedEquipment.legendaryStatBonuses);
        legendaryStatText.gameObject.SetActive(legendaryStat.Length > 0);
        legendaryStatText.text = legendaryStat;

        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1700f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Equip()
    {
        // Any type other than the weapon value plays the ring sound.
        if(equipmentType.Equals(GameContants.EquipmentType.Weapon.Value))
        {
            SoundManager.Instance.Play("equip_weapon");
        }else
        {
            SoundManager.Instance.Play("equip_ring");
        }

        SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
        savedInventory.Equip(partySlotIndex, equipmentType, savedEquipment);
        Hide();
    }

    public void Remove()
    {
        SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
        // Like Equip, this hides the panel after the inventory change, and then the button's
        // second listener runs the caller's callback.
        savedInventory.RemoveEquipment(partySlotIndex, equipmentType, savedEquipment);
        Hide();
    }
}
