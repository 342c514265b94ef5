/*
 * Asks the player to rate the game at intervals. ShouldShow is true only when rating is still
 * enabled, the highest floor reached is at least 21 and the play count is a nonzero multiple of 8.
 * For example, counts 8 and 16 qualify and 12 does not. Both rate now and don't show again turn
 * rating off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntervalRatePanel : MonoBehaviour
{
    public RectTransform panel;

    public bool ShouldShow()
    {
        var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
        int playTimeCounts = newSavedGame.GetPlayTimeCounts();

        if (!newSavedGame.IsRateEnable() || newSavedGame.GetMaxReachFloor() < 21 || playTimeCounts == 0)
        {
            return false;
        }

        return playTimeCounts % 8 == 0;
    }

    public void Show()
    {
        AnalyticHelper.TrackShowRateFromInterval();
        Debug.Log("show interval rate");
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-35, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
    }

    public void RateNow()
    {
        AnalyticHelper.TrackClickRateFromInterval();
        var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
        if (newSavedGame.IsRateEnable())
        {
            newSavedGame.SetEnableRate(false);
        }

        MobileHelper.RateGame();
    }

    /// <summary>
    /// The panel is not hidden here; closing it is left to Hide.
    /// </summary>
    public void DontShowAgain()
    {
        AnalyticHelper.TrackClickDontShowRateAgainFromInterval();
        var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
        newSavedGame.SetEnableRate(false);
    }
}
