/*
 * Shows the gem shop: the gem balance, a free-gem button backed by a reward video, and four gem
 * packs priced by the purchase manager. Show fills every text and button state before sliding the
 * panel in and fading in its dim background, and Hide reverses both. Tapping a pack asks the
 * purchase manager to buy that product. FreeGem grants gems only when the video reports
 * completion, then refreshes this panel and the party screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GemShopPanel : MonoBehaviour {
    public RectTransform panel;
    public Image background;
    public Text gemText;
    public Button freeGemButton;
    /// <summary>
    /// Pack buttons, all enabled or disabled together depending on whether the purchase manager is
    /// initialised.
    /// </summary>
    public List<Button> purchaseButtons;
    public Text freeGemText;
    public Text largeGemText;
    public Text mediumGemText;
    public Text smallGemText;
    public Text tinyGemText;

    public void RefreshGem() {
        long gem = GameDataManager.Instance.GetNewSavedGame().GetGem();
        gemText.text = GameContants.NumberToString(gem);
    }

    public void ShowBackground() {
        background.gameObject.SetActive(true);
        // Fades the backdrop to 80% opacity; it is activated first so the fade is visible.
        background.DOFade(0.8f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void HideBackground() {
        // The backdrop is deactivated only after it has faded to fully transparent.
        background.DOFade(0f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { background.gameObject.SetActive(false); });
    }

    private void UpdateFreeGem() {
        freeGemText.text = string.Format("Free\n{0} GEMS", GameContants.Values.FREE_GEM);
        // Enabled only when the saved game allows a free gem and a reward video is ready.
        freeGemButton.interactable = GameDataManager.Instance.GetNewSavedGame().IsFreeGemAvailable() && MonetizationManager.Instance.IsRewardVideoAvailable();
    }

    public void Show() {
		RefreshGem();
		UpdateFreeGem();

		SoundManager.Instance.PlayOpenWindowSound();
        PurchaseManager purchaseManager = PurchaseManager.Instance;
        foreach (Button button in purchaseButtons) {
            button.interactable = purchaseManager.IsInitialized();
        }

        // Each pack label shows its gem count and the price string the purchase manager returns
        // for that product ID.
        string largeGemPrice = purchaseManager.GetProductPrice(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Large.Value));
        largeGemText.text = string.Format("{0} GEMS\n{1}", GameContants.Values.LARGE_GEM, largeGemPrice);
        string mediumGemPrice = purchaseManager.GetProductPrice(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Medium.Value));
        mediumGemText.text = string.Format("{0} GEMS\n{1}", GameContants.Values.MEDIUM_GEM, mediumGemPrice);
        string smallGemPrice = purchaseManager.GetProductPrice(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Small.Value));
        smallGemText.text = string.Format("{0} GEMS\n{1}", GameContants.Values.SMALL_GEM, smallGemPrice);
        string tinyGemPrice = purchaseManager.GetProductPrice(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Tiny.Value));
        tinyGemText.text = string.Format("{0} GEMS\n{1}", GameContants.Values.TINY_GEM, tinyGemPrice);

        gameObject.SetActive(true);
        ShowBackground();
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true);
    }

    public void Hide() {
        HideBackground();
        panel.DOAnchorPosY(-2000, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).OnComplete(() => { gameObject.SetActive(false); });
    }

    public void FreeGem() {
        // Only the completed-reward state grants gems; any other ad state does nothing.
        MonetizationManager.Instance.ShowRewardVideo((adState, adTag) => {
            if (adState.Equals("incentivized_result_complete")) {
                GameDataManager.Instance.GetNewSavedGame().GiveFreeGem();
                GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGem();
                RefreshGem();
                // Rechecks availability so the button reflects the gem just claimed.
                UpdateFreeGem();
                AnalyticHelper.TrackWatchFreeGemVideo();
            }
        });
    }

    /// <summary>
    /// Adds the bought gems, sets the saved game's ads flag to true, and refreshes both gem
    /// counters.
    /// </summary>
    private void PurchaseGem(int gemValue) {
        GameDataManager.Instance.GetNewSavedGame().ModifyGem(gemValue);
        GameDataManager.Instance.GetNewSavedGame().SetEnableAds(true);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGem();
        RefreshGem();
    }

    public void PurchaseLargeGem() {
        // Starts the store purchase of the large pack by its product ID; the other three methods
        // below do the same for their packs.
        PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Large.Value));
    }

    public void PurchaseMediumGem() {
        PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Medium.Value));
    }

    public void PurchaseSmallGem() {
        PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Small.Value));
    }

    public void PurchaseTinyGem() {
        PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductId.GetProductID(GameContants.GemPack.Tiny.Value));
    }
}
