/*
 * Runs the party screen before play: it lists the four party slots, opens the hero panel for an
 * occupied slot, and moves between that panel, the inventory and the equipment detail panel. Init
 * wires the inventory and equipment detail callbacks and has to run before those panels are used.
 * selectedPartySlotIndex is set when a hero is opened. It decides which member the inventory shows
 * and which slot RemoveHero clears.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PromptPlayPanel : MonoBehaviour
{
    public RectTransform panel;

    public Button closeButton;
    public DungeonFloorPanel dungeonFloorPanel;
    public PromptHeroPanel promptHeroPanel;
    public InventoryPanel inventoryPanel;
    public EquipmentDetailPanel equipmentDetailPanel;
    public HeroSkillUpgradePanel heroSkillUpgradePanel;

    public List<Button> partySlotButtons;
    public List<ImageAnimation> heroImageAnimations;

    int selectedPartySlotIndex;

    public void SetEnableCloseButton(bool enable)
    {
        closeButton.gameObject.SetActive(enable);
    }

    public void Init()
    {
        inventoryPanel.SetOnShowedEquipmentPanelListener(() =>
        {
            inventoryPanel.Hide(true);
        });
        inventoryPanel.Init();

        // After equipping, the hero panel reopens with its last slot and class and reloads its
        // equipment and stats.
        equipmentDetailPanel.SetOnEquipedListener(() =>
        {
            promptHeroPanel.Show();
            inventoryPanel.Hide(false);
        });

        equipmentDetailPanel.SetOnRemovedListener(() =>
        {
            inventoryPanel.Show(promptHeroPanel.GetSelectedPartySlotIndex());
        });
    }

    public void Show()
    {
        SoundManager.Instance.PlayOpenWindowSound();

        bool isPartyEmpty = true;
        Dictionary<int, KeyValuePair<string, string>> partyData = GameDataManager.Instance.GetNewSavedGame().GetPartySlots();
        // Reads exactly slots 0 to 3, so the saved party map must contain those keys. Each pair's
        // key is a hero class, and the None class marks an empty slot, which gets a disabled
        // button and a hidden sprite.
        for (int i = 0; i != 4; i++)
        {
            KeyValuePair<string, string> kv = partyData[i];
            if(kv.Key.Equals(GameContants.HeroClass.None.Value) == false)
            {
                Hero hero = GameDataManager.Instance.GetHeroPrefab(kv.Key);
                heroImageAnimations[i].sprites = GameManager.Instance.GetHeroSprite(hero.heroClass);
                partySlotButtons[i].interactable = true;
                heroImageAnimations[i].gameObject.SetActive(true);
                isPartyEmpty = false;
            }
            else
            {
                partySlotButtons[i].interactable = false;
                heroImageAnimations[i].gameObject.SetActive(false);
            }
        }

        // The floor panel learns whether any slot is filled before it updates its floor display.
        dungeonFloorPanel.SetIsPartyEmpty(isPartyEmpty);
        gameObject.SetActive(true);
        dungeonFloorPanel.UpdateFloor();
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete
          (
             () =>
             {
             }
          );
    }

    /// <summary>
    /// Slides the panel to y -2000, then sets the object's active state to the argument, so passing
    /// true keeps it active off screen.
    /// </summary>
    public void Hide(bool active)
    {
        panel.DOAnchorPosY(-2000f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete
           (
              () =>
              {
                  gameObject.SetActive(active);
              }
           );
    }

    /// <summary>
    /// The index is stored even when the slot is empty, in which case no panel opens.
    /// </summary>
    public void ShowPromptHeroPanel(int index)
    {
        selectedPartySlotIndex = index;
        string heroClass = GameDataManager.Instance.GetNewSavedGame().GetHeroClassFromPartyIndex(index);
        if (heroClass.Equals(GameContants.HeroClass.None.Value) == false)
        {
            bool canFire = GameDataManager.Instance.GetNewSavedGame().IsThereOnlyOneHeroInParty();
            promptHeroPanel.SetEnableFireButton(canFire);
            promptHeroPanel.Show(index, heroClass);
        }
    }

    bool DoesPartyHasOnlyOneMember(List<string> party)
    {
        int count = 0;
        foreach (string partyMemberClass in party)
        {
            if (partyMemberClass.Equals(GameContants.HeroClass.None.Value) == false)
            {
                count++;
            }
        }

        return count >= 2;
    }

    public void ShowInventoryPanel(string equipmentType)
    {
        inventoryPanel.Show(selectedPartySlotIndex, equipmentType);
        promptHeroPanel.Hide();
    }

    /// <summary>
    /// The hero panel's parameterless Show reopens the same slot and reloads its equipment, so any
    /// change made in the inventory shows up.
    /// </summary>
    public void CloseInventoryPanel()
    {
        inventoryPanel.Hide(false);
        promptHeroPanel.Show();
    }

    public void ShowEquipmentDetailPanel()
    {
        inventoryPanel.Hide(true);
    }

    public void CloseEquipmentDetailPanel()
    {
        inventoryPanel.Show(selectedPartySlotIndex);
        equipmentDetailPanel.Hide();
    }

    /// <summary>
    /// The slot and its saved equipment are cleared before Show rebuilds the buttons, so the
    /// removed hero's slot appears empty.
    /// </summary>
    public void RemoveHero()
    {
        GameDataManager.Instance.GetNewSavedGame().RemoveHeroFromPartySlot(selectedPartySlotIndex);
        GameDataManager.Instance.GetSavedInventory().ResetPartyMemberEquipment(selectedPartySlotIndex);
        GameManager.Instance.GetCastle().GetWarpGate().RefreshWarp();
        promptHeroPanel.Hide();
        Show();
    }
}
