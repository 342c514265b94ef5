/*
 * Shows one hero class for hiring and upgrading: the sprite, plus level, health and damage for
 * unlocked heroes and placeholders for locked ones, with the purchase buttons that fit the state.
 * Locked heroes get gold and in-app unlock buttons. Unlocked heroes get a gold upgrade button,
 * enabled only when saved gold covers the price. Show stores the class and the skill panel, then
 * UpdateData rebuilds everything from saved data. Each successful gold purchase saves, refreshes
 * the party screen's gold and calls UpdateData again.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectHeroPanel : MonoBehaviour
{
    public ImageAnimation heroSprite;

    public Text heroClassText;
    public Text levelText;
    public Text damageValueText;
    public Text healthValueText;
    public Text healthRegenText;
    public Text critValueText;
    public Text critDamageValueText;
    public Text evasionValueText;
    public Text damageReductionText;

    public Text hireText;
    public Button hireButton;

    public Button unlockIAPButton;
    public Text unlockIAPPriceText;

    public Button unlockGoldButton;
    public Text unlockGoldPriceText;

    public Button upgradeIAPButton;
    public Button upgradeGoldButton;
    public Text upgradeGoldPriceText;

    public Button firstSkillButton;
    public Image firstSkillIcon;

    public Button masteryButton;
    public MasterListPanel masteryPanel;

    HeroSkillUpgradePanel heroSkillUpgradePanel;
    Hero hero;
    string heroClass;
    UnityAction levelUpTutorialCallback;

    public RectTransform GetUnlockButtonTransform()
    {
        return upgradeGoldButton.GetComponent<RectTransform>();
    }

    public string GetHeroClass()
    {
        return heroClass;
    }

    public void SetEnabledSkillButtons(bool enable)
    {
        firstSkillButton.interactable = enable;
    }

    /// <summary>
    /// Adds the callback plus a second listener that removes it, so the callback runs on the first
    /// click only. UnityEvent calls listeners in the order added, so the callback runs before its
    /// removal. The removing listener itself stays registered.
    /// </summary>
    public void SetLevelUpTutorialCallback(UnityAction callback)
    {
        levelUpTutorialCallback = callback;
        upgradeGoldButton.onClick.AddListener(levelUpTutorialCallback);
        upgradeGoldButton.onClick.AddListener(() =>
        {
            upgradeGoldButton.onClick.RemoveListener(levelUpTutorialCallback);
            levelUpTutorialCallback = null;
        });
    }

    public void Show(string heroClass, HeroSkillUpgradePanel heroSkillUpgradePanel)
    {
        this.heroClass = heroClass;
        this.heroSkillUpgradePanel = heroSkillUpgradePanel;
        UpdateData();
    }

    public void UpdateData()
    {
        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();

        heroSprite.sprites = GameManager.Instance.GetHeroSprite(heroClass);
        heroSprite.Reset();

        bool unlock = savedGameData.IsHeroUnlocked(heroClass);

        int level = savedGameData.GetHeroLevel(heroClass);
        Hero hero = GameDataManager.Instance.GetHeroPrefab(heroClass); ;
        // Stats come from base stats only, with no equipment added.
        hero.Init(level, Stats.CreateBasedStats());
        long heroHirePrice = GameContants.GetHirePrice(heroClass, level);

        //set color
        heroSprite.GetComponent<_2dxFX_Color>().enabled = false;

        unlockIAPButton.gameObject.SetActive(!unlock);

        if (!unlock)
        {
            // The in-app unlock button works only once the purchase manager is initialized, and
            // its price text comes from the store product for this class.
            unlockIAPButton.interactable = PurchaseManager.Instance.IsInitialized();
            unlockIAPPriceText.text = PurchaseManager.Instance.GetProductPrice(PurchaseManager.ProductId.GetProductID(heroClass));
        }

        int heroUnclockPrice = GameContants.GetHeroUnlockPriceValue(heroClass);
        unlockGoldPriceText.text = GameContants.NumberToString(heroUnclockPrice);
        unlockGoldButton.gameObject.SetActive(!unlock);


        long heroUpgradePrice = GameContants.GetHeroUpgradePrice(level);
        upgradeGoldPriceText.text = GameContants.NumberToString(heroUpgradePrice);
        upgradeGoldButton.gameObject.SetActive(unlock);
        // With 500 gold and an upgrade price of 600, the button shows but stays disabled.
        upgradeGoldButton.interactable = savedGameData.GetGold() >= heroUpgradePrice;

        heroClassText.text = heroClass;

        Stats stats = hero.currentStats;
        if (unlock)
        {
            levelText.text = level.ToString();
            healthValueText.text = string.Format("<color=#C03300>{0}</color>", ConvertStaValueToString(stats.health.Max));

            // If the damage type is neither physical nor magical, the damage text keeps its
            // previous value.
            if (GameContants.GetDamageTypeOfThisHero(heroClass).Equals(GameContants.DamageType.Physical.Value))
            {
                damageValueText.text = string.Format("<color=#F88905>{0} ~ {1}</color>", ConvertStaValueToString(stats.minAttack.Max), ConvertStaValueToString(stats.maxAttack.Max));
            }
            else if (GameContants.GetDamageTypeOfThisHero(heroClass).Equals(GameContants.DamageType.Magical.Value))
            {
                damageValueText.text = string.Format("<color=#3398ed>{0} ~ {1}</color>", ConvertStaValueToString(stats.minAttack.Max), ConvertStaValueToString(stats.maxAttack.Max));
            }
        }
        else
        {
            levelText.text = "????";
            healthValueText.text = "????";
            damageValueText.text = "???? ~ ????";
        }

        UpdateSkillButtons(unlock);

        // The old listener is removed first so repeated refreshes leave a single handler, which
        // opens the skill panel at skill index 0.
        firstSkillButton.onClick.RemoveAllListeners();
        firstSkillButton.onClick.AddListener(() =>
        {
            heroSkillUpgradePanel.Show(heroClass, 0);
        });
    }

    string ConvertStaValueToString(float value)
    {
        return GameContants.NumberToString(value);
    }

    void SetTextInButton(Button button, string text)
    {
        button.transform.GetComponentInChildren<Text>().text = text;
    }

    void UpdateSkillButtons(bool unlock)
    {
        HeroSkillUpgradeList skillList = GameDataManager.Instance.GetHeroSkillUpgrade(heroClass);
        HeroSkillUpgrade heroSkillUpgrade = skillList.GetSkillUpgrade(0);
        firstSkillIcon.sprite = heroSkillUpgrade.skillIcons;
        firstSkillIcon.GetComponent<_2dxFX_Color>().enabled = false;
    }

    public void UnlockGoldButton()
    {
        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();
        int heroUnclockPrice = GameContants.GetHeroUnlockPriceValue(heroClass);
        // The unlock button is not disabled for low gold, so this check decides; with too little
        // gold nothing happens.
        if (savedGameData.GetGold() >= heroUnclockPrice)
        {
            savedGameData.ModifyGold(-heroUnclockPrice);
            savedGameData.UnlockHero(heroClass);
            // Saving follows the gold change and the unlock, and UpdateData then swaps the unlock
            // buttons for the upgrade button.
            GameDataManager.Instance.Save();
            GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
            UpdateData();
            SoundManager.Instance.Play("Fantasy_Epic_Power_Up_2");
            AnalyticHelper.TrackUnlockHero(heroClass, false);
        }
    }

    public void UnlockIAPButton()
    {
        // Only starts the store purchase; this method changes no saved data itself.
        PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductId.GetProductID(heroClass));
    }

    public void UpgradeGoldButton()
    {
        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();
        int level = savedGameData.GetHeroLevel(heroClass);
        // The price is taken for the level before the upgrade: a hero at level 3 pays
        // GetHeroUpgradePrice(3), and analytics then records level 4.
        long heroUpgradePrice = GameContants.GetHeroUpgradePrice(level);

        if (savedGameData.GetGold() >= heroUpgradePrice)
        {
            savedGameData.ModifyGold(-heroUpgradePrice);
            savedGameData.UpgradeHero(heroClass, 1);
            GameDataManager.Instance.Save();
            GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
            UpdateData();
            SoundManager.Instance.Play("Fantasy_Game_Positive_Unlock_5");
            AnalyticHelper.TrackUpgradeHero(heroClass, savedGameData.GetHeroLevel(heroClass));
        }
    }

    public void UpgradeIAPButton()
    {
    }

    public void ShowMasteryListPanel()
    {
        masteryPanel.Show();
    }
}
