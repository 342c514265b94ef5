/*
 * Slides a confirmation panel up to y 0 with an open sound, then down to y -1600, and deactivates
 * it once that tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class ConfirmNextUniversePanel: MonoBehaviour
{
    public RectTransform panel;

    public void Show()
    {
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1600f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
