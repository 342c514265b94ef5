/*
 * Slides up a panel offering a free buff for watching a video and fills in its offer text; Hide
 * slides it below the screen and then disables it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FreeBuffPanel : MonoBehaviour {
	public RectTransform panel;
    public Text watchVideoText;

    public void Show() {
		SoundManager.Instance.PlayOpenWindowSound();
		watchVideoText.text = string.Format("Watch a short video to get a free buff\n" +
			"<color=#00FF00>+5 level, +50 % speed\n" +
			"for 10 games</color>");
		gameObject.SetActive(true);
        // The panel opens to y = -80 rather than 0.
        panel.DOAnchorPosY(-80, GameContants.Values.PANEL_MOVE_UP_TIME, true);
    }

    public void Hide() {
        panel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).OnComplete(() => { gameObject.SetActive(false); });
    }
}
