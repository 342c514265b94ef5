/*
 * Slides the credits panel up to y -70 with an open sound. Hide slides it to -1800 and deactivates
 * it when the tween finishes.
 */
using DG.Tweening;
using UnityEngine;

public class CreditsPanel : MonoBehaviour
{
    public RectTransform panel;

    public void Show()
    {
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-70f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1800f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
