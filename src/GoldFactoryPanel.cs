/*
 * Shows how much gold the factory has built up against its limit, as a fill bar and a text, and
 * enables the take and double buttons only when there is gold to collect; the double button also
 * needs a ready reward video.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoldFactoryPanel : MonoBehaviour {
    public RectTransform panel;
    public Text goldText;
    public Image goldBar;
    public Button takeGoldButton;
	public Button doubleGoldButton;

    /// <summary>
    /// Cached by UpdateTotalGold; GetTotalGold returns the last cached value rather than
    /// recomputing it.
    /// </summary>
    private long totalGold;
    private long limitGold;

    public void UpdateTotalGold() {
        totalGold = GameContants.GetGoldFromFactory();
        limitGold = GameContants.GetGoldFactoryLimit();
        Debug.Log("gold factory: " + totalGold);
    }

    public long GetTotalGold() {
        return totalGold;
    }

    public void Show() {
    	UpdateTotalGold();
    	// For example, 250 gold against a limit of 1000 gives a fill of 0.25.
    	goldBar.fillAmount = (float) totalGold / (float) limitGold;
    	goldText.text = GameContants.NumberToString(totalGold) + "/" + GameContants.NumberToString(limitGold);
    	takeGoldButton.interactable = totalGold > 0;
		doubleGoldButton.interactable = MonetizationManager.Instance.IsRewardVideoAvailable() && totalGold > 0;
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-80, GameContants.Values.PANEL_MOVE_UP_TIME, true);
    }

    public void Hide() {
        panel.DOAnchorPosY(-1800, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).OnComplete(() => { gameObject.SetActive(false); });
    }
}
