/*
 * Shows the detail panel for the hero in one party slot: its sprite, name, level and computed
 * stats with the slot's equipped weapon and two rings added in, plus the first skill's icon.
 * Show(slot, class) records which slot and class to display, and the parameterless Show reopens
 * with the last recorded ones, as when coming back from the inventory. Each open clears the
 * equipment fields and recreates equipmentStats. UpdateData then reads the equipment, sums its
 * stats, initializes the hero prefab with them and writes the text fields. The summed equipment
 * stats are also handed to the skill panel.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PromptHeroPanel : MonoBehaviour
{
    public InventoryPanel inventoryPanel;
    public PromptHeroSkillUpgradePanel skillPanel;

    public RectTransform panel;
    public ImageAnimation heroSprite;
    public Text heroClassText;
    public Text levelText;
    public Text damageValueText;
    public Text healthValueText;
    public Text healthRegenText;
    public Text critValueText;
    public Text critDamageValueText;
    public Text lifeStealText;
    public Text evasionValueText;
    public Text damageReductionText;

    public Button fireButton;
    public Button firstSkillButton;
    public Image firstSkillIcon;
    public Button weaponButton;
    public Image weaponIcon;
    public Button ringFirstButton;
    public Image ringFirstImage;
    public Button ringSecondButton;
    public Image ringSecondImage;

    /// <summary>
    /// Set only by Show(int, string); the parameterless Show and every refresh reuse the last
    /// values.
    /// </summary>
    string heroClass;
    int partySlotIndex;

    /// <summary>
    /// Filled by UpdateEquipment from the saved inventory; null means nothing is equipped in that
    /// slot.
    /// </summary>
    Equipment weapon;
    Equipment ringFirst;
    Equipment ringSecond;
    Stats calculatedStats;
    /// <summary>
    /// Running total of equipment bonuses, starting from Stats.CreateBasedStats; it is passed to
    /// Hero.Init and to the skill panel.
    /// </summary>
    Stats equipmentStats;

    public int GetSelectedPartySlotIndex()
    {
        return partySlotIndex;
    }

    public void SetEnableFireButton(bool enable)
    {
        fireButton.interactable = enable;
    }

    /// <summary>
    /// Show must call this before UpdateData, because UpdateData adds equipment stats onto
    /// equipmentStats; without a fresh object the bonuses would be added again on every open.
    /// </summary>
    void ResetStats()
    {
        weapon = null;
        ringFirst = null;
        ringSecond = null;
        calculatedStats = null;
        equipmentStats = Stats.CreateBasedStats();
    }

    /// <summary>
    /// Reopens with the heroClass and partySlotIndex from the last Show(int, string) call, sliding
    /// the panel to y 0 rather than 20.
    /// </summary>
    public void Show()
    {
        SoundManager.Instance.PlayOpenWindowSound();

        ResetStats();
        gameObject.SetActive(true);
        UpdateData();
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Show(int partySlotIndex, string heroClass)
    {
        SoundManager.Instance.PlayOpenWindowSound();

        ResetStats();
        this.heroClass = heroClass;
        this.partySlotIndex = partySlotIndex;
        gameObject.SetActive(true);
        UpdateData();
        panel.DOAnchorPosY(20f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    /// <summary>
    /// The object is deactivated only when the slide to y -1800 completes, so the slide stays
    /// visible.
    /// </summary>
    public void Hide()
    {
        panel.DOAnchorPosY(-1800f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(
            () =>
            {
                gameObject.SetActive(false);
            }
            );
    }

    public void UpdateEquipment()
    {
        UpdateEquipment(GameContants.EquipmentType.Weapon.Value, out weapon, weaponIcon);
        UpdateEquipment(GameContants.EquipmentType.RingFirst.Value, out ringFirst, ringFirstImage);
        UpdateEquipment(GameContants.EquipmentType.RingSecond.Value, out ringSecond, ringSecondImage);
    }

    /// <summary>
    /// For each party slot, the saved inventory maps an equipment type to an inventory index, and
    /// -1 means empty. On -1 the icon is hidden; otherwise the item is looked up in the database
    /// and its sprite is shown. The out parameter is set to null first, so an emptied slot clears
    /// the old item.
    /// </summary>
    void UpdateEquipment(string equipmentType, out Equipment equipment, Image icon)
    {
        equipment = null;
        SavedInventory.PartyMemberEquipment partyMemberEquipment = GameDataManager.Instance.GetSavedInventory().GetPartyMemberEquipment(partySlotIndex);
        SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
        int index = partyMemberEquipment.equipments[equipmentType];
        icon.gameObject.SetActive(index > -1);
        if (index > -1)
        {
            SavedInventory.SavedEquipment savedEquipment = savedInventory.GetEquipment(index);
            EquipmentDatabase equipmentDatabase = GameDataManager.Instance.equipmentDatabase;
            equipment = equipmentDatabase.GetEquipment(savedEquipment);
            icon.sprite = equipment.equipmentSprite;
        }
    }

    public void UpdateData()
    {

        UpdateEquipment();

        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();

        heroSprite.sprites = GameManager.Instance.GetHeroSprite(heroClass);
        heroSprite.Reset();

        bool unlock = savedGameData.IsHeroUnlocked(heroClass);

        if (weapon != null)
        {
            equipmentStats.Add(weapon.GetAllStats());
        }

        if (ringFirst != null)
        {
            equipmentStats.Add(ringFirst.GetAllStats());
        }

        if (ringSecond != null)
        {
            equipmentStats.Add(ringSecond.GetAllStats());
        }

        int level = savedGameData.GetHeroLevel(heroClass);
        // The free buff raises the level used for stats and hire price by
        // MAX_HERO_LEVEL_FROM_FREE_BUFF; with a saved level of 10 and a bonus of 5, the hero is
        // initialized at 15 and the label reads "15(+5)".
        if (savedGameData.IsFreeBuffAvailable())
        {
            level += GameContants.Values.MAX_HERO_LEVEL_FROM_FREE_BUFF;
        }
        // Stats are read from currentStats after Init, so Init must run first with the summed
        // equipment stats.
        Hero hero = GameDataManager.Instance.GetHeroPrefab(heroClass);
        hero.Init(level, equipmentStats);
        calculatedStats = hero.currentStats;
        Debug.Log("crit dmg: " + calculatedStats.criticalDamage.Max);
        long heroHirePrice = GameContants.GetHirePrice(heroClass, level);

        //set color
        heroSprite.GetComponent<_2dxFX_Color>().enabled = !unlock;

        // The title shows the name stored for this party slot, not the class string.
        string heroName = savedGameData.GetHeroNameFromPartyIndex(partySlotIndex);

        heroClassText.text = heroName;

        // Locked heroes show placeholders instead of real values.
        if (unlock)
        {
            if (savedGameData.IsFreeBuffAvailable() == false)
            {
                levelText.text = level.ToString();
            }
            else
            {
                levelText.text = string.Format("{0}(+{1})", level, GameContants.Values.MAX_HERO_LEVEL_FROM_FREE_BUFF);
            }

            healthValueText.text = string.Format("<color=#C03300>{0}</color>", ConvertStaValueToString(calculatedStats.health.Max));
            healthRegenText.text = ConvertStaValueToString(calculatedStats.healthRegen.Max);

            // The damage range is colored by damage type; a type that is neither physical nor
            // magical leaves damageValueText as it was.
            if (GameContants.GetDamageTypeOfThisHero(heroClass).Equals(GameContants.DamageType.Physical.Value))
            {
                damageValueText.text = string.Format("<color=#F88905>{0} ~ {1}</color>", ConvertStaValueToString(calculatedStats.minAttack.Max), ConvertStaValueToString(calculatedStats.maxAttack.Max));
            }
            else if (GameContants.GetDamageTypeOfThisHero(heroClass).Equals(GameContants.DamageType.Magical.Value))
            {
                damageValueText.text = string.Format("<color=#3398ed>{0} ~ {1}</color>", ConvertStaValueToString(calculatedStats.minAttack.Max), ConvertStaValueToString(calculatedStats.maxAttack.Max));
            }

            critValueText.text = ConvertStaValueToString(calculatedStats.criticalChance.Max) + "%";
            critDamageValueText.text = ConvertStaValueToString(calculatedStats.criticalDamage.Max) + "%";
            lifeStealText.text = ConvertStaValueToString(calculatedStats.lifeSteal.Max) + "%";
            evasionValueText.text = ConvertStaValueToString(calculatedStats.evasionChance.Max) + "%";
            damageReductionText.text = ConvertStaValueToString(calculatedStats.damageReduction.Max) + "%";
        }
        else
        {
            levelText.text = "????";
            healthValueText.text = "????";
            healthRegenText.text = "????";
            damageValueText.text = "???? ~ ????";
            critValueText.text = "????";
            critDamageValueText.text = "????";
            lifeStealText.text = "????";
            evasionValueText.text = "????";
            damageReductionText.text = "????";
        }

        UpdateSkillButtons(unlock);
    }

    /// <summary>
    /// Only the first skill, index 0, is shown, and its icon gets the same locked-state color
    /// effect as the hero sprite.
    /// </summary>
    void UpdateSkillButtons(bool unlock)
    {
        HeroSkillUpgradeList skillList = GameDataManager.Instance.GetHeroSkillUpgrade(heroClass);
        HeroSkillUpgrade heroSkillUpgrade = skillList.GetSkillUpgrade(0);
        firstSkillIcon.sprite = heroSkillUpgrade.skillIcons;
        firstSkillIcon.GetComponent<_2dxFX_Color>().enabled = !unlock;
        heroSkillUpgrade = skillList.GetSkillUpgrade(1);
    }

    string ConvertStaValueToString(float value)
    {
        return GameContants.NumberToString(value);
    }

    void SetTextInButton(Button button, string text)
    {
        button.transform.GetComponentInChildren<Text>().text = text;
    }

    /// <summary>
    /// Hands over equipmentStats as built by the last UpdateData, so it is meaningful only after
    /// the panel has been shown.
    /// </summary>
    public void ShowSkillPanel()
    {
        skillPanel.Show(heroClass, equipmentStats);
    }

    public void CloseSkillPanel()
    {
        skillPanel.Close();
    }
}
