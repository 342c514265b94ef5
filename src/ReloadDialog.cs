/*
 * Confirm dialog for paying gold to reload the castle's heroes. Show prices the reload from the
 * saved reload count and the current floor, and enables Yes only when the gold covers it.
 * ReloadHeroes charges that price, counts the reload, and refreshes the gold display and the
 * castle heroes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReloadDialog : MonoBehaviour {
    public Text         costText;
    public RectTransform dialogPanel;
    public Button       yesButton;

    public void ReloadHeroes() {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        // The price is read before IncreaseReloadCount, so the charge matches what Show displayed
        // for the same count. The next reload is priced with the raised count.
        int price = GameContants.GetReloadPrice(savedGame.GetReloadCount(), savedGame.GetCurrentFloor());
        savedGame.ModifyGold(-price);
        savedGame.IncreaseReloadCount();
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
        GameManager.Instance.GetCastle().RefreshHero();
    }

    public void Show() {
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        dialogPanel.DOAnchorPosY(-60, GameContants.Values.PANEL_MOVE_UP_TIME);
        var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
        int price = GameContants.GetReloadPrice(newSavedGame.GetReloadCount(), newSavedGame.GetCurrentFloor());
        yesButton.interactable = price <= (newSavedGame.GetGold());
        costText.text       = string.Format("{0}", GameContants.NumberToString(price));
    }

    public void Hide() {
        dialogPanel.DOAnchorPosY(-1800, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
