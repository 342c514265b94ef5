/*
 * Main merchant menu whose optional buttons are set again from saved state on each Show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MerchantMenuPanel : MonoBehaviour
{
	public RectTransform mainButtons;
	public GameObject nextUniverseButton;
	public GameObject freeBuffButton;
	public Button goldFactoryButton;
	public Button closeButton;

	public void Show()
	{
		SoundManager.Instance.PlayOpenWindowSound();
		nextUniverseButton.SetActive(GameDataManager.Instance.GetNewSavedGame().CanGoToNextUniverse());
		var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
		// All three checks must pass, so a missing reward video alone is enough to hide the free
		// buff button.
		bool showFreeBuff = !newSavedGame.IsFreeBuffAvailable() && newSavedGame.IsFreeBuffAvailableToGet() &&
		                    MonetizationManager.Instance.IsRewardVideoAvailable();
		freeBuffButton.SetActive(showFreeBuff);

		// The gold factory button stays disabled until the offline gold bonus upgrade has at least
		// one level.
		goldFactoryButton.interactable = newSavedGame.GetUpgradeLevel(GameContants.PartyUpgrade.OfflineGoldBonus.Value) > 0;
		
		gameObject.SetActive(true);
		mainButtons.DOAnchorPosY(-80f, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void Hide()
	{
		mainButtons.DOAnchorPosY(-1800f, GameContants.Values.PANEL_MOVE_DOWN_TIME)
			.OnComplete(() => { gameObject.SetActive(false); });
	}

	public void SetEnabledCloseButton(bool enable)
	{
		closeButton.interactable = enable;
	}
}
