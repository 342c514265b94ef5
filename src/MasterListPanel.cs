/*
 * Slides a panel up to y 0 on Show and down to y -850 on Hide, then deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MasterListPanel : MonoBehaviour
{
	public RectTransform panel;
	public Button closeButton;

	public void Show()
	{
		gameObject.SetActive(true);
		panel.DOAnchorPosY(0, 0.25f);
	}

	public void Hide()
	{
		panel.DOAnchorPosY(-850, 0.25f).OnComplete(() =>
		{
			gameObject.SetActive(false);
		});
	}
}
