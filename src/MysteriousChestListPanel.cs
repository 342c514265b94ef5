/*
 * Holds a panel of chest rows and slides it in and out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MysteriousChestListPanel : MonoBehaviour
{
	public RectTransform panel;
	public List<RectTransform> rows;
	private List<Text> rankTexts;
	private List<Text> priceTexts;

	private string equipmentKey;

	/// <summary>
	/// Walks every child of every row in order, which keeps rankTexts and priceTexts aligned by
	/// index with one entry per child. Each child needs both a RankText and a PriceText child.
	/// </summary>
	public void Init()
	{
		rankTexts = new List<Text>();
		priceTexts = new List<Text>();
		foreach (RectTransform row in rows)
		{
			foreach (Transform t in row)
			{
				rankTexts.Add(t.Find("RankText").GetComponent<Text>());
				priceTexts.Add(t.Find("PriceText").GetComponent<Text>());
			}
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		panel.DOAnchorPosY(-30.0f, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void Hide()
	{
		panel.DOAnchorPosY(-880, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
	}
}
