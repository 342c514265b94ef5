/*
 * Shows the gold earned while away. The double coins button is enabled only when a reward video is
 * available.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGoldPanel : MonoBehaviour
{
    public RectTransform panel;
    public Text goldText;
    public Button doubleCoinButton;

    /// <summary>
    /// The amount is only displayed here; this panel adds nothing to saved gold.
    /// </summary>
    public void Show(long bonusGold)
    {
        goldText.text = GameContants.NumberToString(bonusGold);

        doubleCoinButton.interactable = MonetizationManager.Instance.IsRewardVideoAvailable();

        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1600f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
    }
}
