/*
 * Slides a rating prompt up and down. RateNow clears the saved rate-enabled flag if it is set,
 * then calls MobileHelper.RateGame in either case.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatePanel : MonoBehaviour
{
    public RectTransform panel;

    public void Show()
    {
        SoundManager.Instance.PlayOpenWindowSound();

        gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        // The object is deactivated only after the slide to y -1600 finishes.
        panel.DOAnchorPosY(-1600, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete
          (
             () =>
             {
                 gameObject.SetActive(false);
             }
          );
    }

    public void RateNow()
    {
        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();
        if (savedGameData.IsRateEnable())
        {
            savedGameData.SetEnableRate(false);
        }
        MobileHelper.RateGame();
    }
}
