/*
 * Slides in an offer for a random legendary item of the given type with the fixed chest price from
 * the game constants. Hide slides it out to y -780.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LegendaryChestPanel : MonoBehaviour
{
	public RectTransform panel;
	public Text descriptionText;
	public Button openButton;
	public Text openText;

	private string equipmentKey;
	
	public void Show(string equipmentType)
	{
		equipmentKey = equipmentType;
		openText.text = $"Open - {GameContants.Values.LEGENDARY_CHEST_PRICE}";
		descriptionText.text = $"Get Random\nlegendary {equipmentType}";

		gameObject.SetActive(true);
		panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void Hide()
	{
		panel.DOAnchorPosY(-780, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
	}
}
