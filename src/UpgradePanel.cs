using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows the party upgrade window. Start copies each upgrade item's icon into the matching slot
/// image. Show slides the window up and selects the first item, and UpdateSelectedItem fills in
/// that item's before and after values, gold price and store price. It also decides which buy
/// buttons appear. LevelUpGoldButton spends gold on the selected upgrade, while MaxLevel hands the
/// item's product ID to PurchaseManager.
/// </summary>
public class UpgradePanel : MonoBehaviour
{
    public RectTransform panel;
    public List<UpgradeItem> upgradeItems;
    public List<Image> upgradeItemIcons;
    public Image upgradeItemIcon;
    public Text upgradeItemDescriptionText;
    public Text beforeValueText;
    public Text afterValueText;
    public Text maxValueText;
    public Image arrow;

    public Button upgradeGoldButton;
    public Text maxGoldText;

    public Button upgradeIAPButton;
    public Text maxIAPText;

    private UpgradeItem currentSelectedItem;

    void Start() {
        // upgradeItemIcons must hold at least as many images as upgradeItems, matched by index.
        for (int i = 0; i != upgradeItems.Count; i++) {
            UpgradeItem upgradeItem = upgradeItems[i];
            Image itemIcon = upgradeItemIcons[i];
            itemIcon.sprite = upgradeItem.icon;
        }
    }

    void Update()
    {
        
    }

    public void Show() {
        SoundManager.Instance.PlayOpenWindowSound();
        this.gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true);

        // This needs at least one upgrade item; index 0 is always selected on open.
        ClickItem(0);
    }

    public void Hide() {
        // The slide down reuses the move-up duration, and the object is deactivated only after it
        // finishes.
        panel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_UP_TIME, true).OnComplete(() => {
            this.gameObject.SetActive(false);
        });
    }

    public void ClickItem(int index) {
        currentSelectedItem = upgradeItems[index];
        UpdateSelectedItem();
    }

    public void UpdateSelectedItem() {
        upgradeItemIcon.sprite = currentSelectedItem.icon;
        upgradeItemDescriptionText.text = currentSelectedItem.GetDescription();
        beforeValueText.text = currentSelectedItem.GetBeforeValue();
        afterValueText.text = currentSelectedItem.GetAfterValue();

        NewSavedGame saveGame = GameDataManager.Instance.GetNewSavedGame();
        // The price depends on the type and its current level. With 500 gold and an 800 price, the
        // gold button below is disabled.
        long gold = saveGame.GetGold();
        long priceNeed = GameContants.GetUpgradePrice(currentSelectedItem.GetUpgradeType(), saveGame.GetUpgradeLevel(currentSelectedItem.GetUpgradeType()));
        maxGoldText.text = string.Format("{0}", GameContants.NumberToString(priceNeed));

        // Only party upgrades have a product; the masteries are bought with gold alone.
        bool hasProduct = PurchaseManager.ProductId.HasProductID(currentSelectedItem.GetUpgradeType());
        // Without a product, maxIAPText keeps its previous text, but the store button is hidden
        // below anyway.
        if (hasProduct) {
            string productId = PurchaseManager.ProductId.GetProductID(currentSelectedItem.GetUpgradeType());
            string iapPrice = PurchaseManager.Instance.GetProductPrice(productId);
            Debug.Log("iapPrice: " + iapPrice);
            maxIAPText.text =  string.Format("{0}", iapPrice);
        }

        upgradeIAPButton.interactable = PurchaseManager.Instance.IsInitialized();
        upgradeGoldButton.interactable = gold >= priceNeed;

        // At the maximum level both buttons are hidden whatever their interactable state. The
        // store button also needs a product.
        bool shouldShow = saveGame.GetUpgradeLevel(currentSelectedItem.GetUpgradeType()) < GameContants.GetMaxUpgradeLevel(currentSelectedItem.GetUpgradeType());
        upgradeGoldButton.gameObject.SetActive(shouldShow);
        upgradeIAPButton.gameObject.SetActive(shouldShow && hasProduct);
    }

    /// <summary>
    /// Affordability is decided in UpdateSelectedItem, which disables the gold button when gold is
    /// short.
    /// </summary>
    public void LevelUpGoldButton() {
        string upgradeType = currentSelectedItem.GetUpgradeType();

        NewSavedGame saveGame = GameDataManager.Instance.GetNewSavedGame();

        saveGame.LevelUpUpgrade(upgradeType);
        // The selection and party screen numbers are refreshed after the level-up so they show the
        // new level.
        UpdateSelectedItem();
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshNumber();
        SoundManager.Instance.Play("Fantasy_Game_Positive_Unlock_5");

        // The level is read after LevelUpUpgrade, so analytics records the new level.
        AnalyticHelper.TrackUpgradeParty(upgradeType, (int)saveGame.GetUpgradeLevel(upgradeType));
    }

    public void MaxLevel() {
        string productId = PurchaseManager.ProductId.GetProductID(currentSelectedItem.GetUpgradeType());
        PurchaseManager.Instance.BuyProductID(productId);
    }

    private void SetTextInButton(Button button, string text) {
        button.transform.GetComponentInChildren<Text>().text = text;
    }
}
