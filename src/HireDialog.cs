/*
 * Shows a hire offer for one hero and, on confirm, adds that hero to the party. Show caches the
 * hero and fills the texts from its class and saved level. It enables the button only when saved
 * gold covers the price. Hire then places the hero in a party slot, deducts the price, updates the
 * party screen and castle, and auto-equips the new slot. Show must run before Hire, because Hire
 * reads the cached hero.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = System.Random;

public class HireDialog : MonoBehaviour
{
	public RectTransform panel;
	public Image background;

	private Hero selectedHero;

	public Text hireHeroText;
	public Text hirePriceText;
	public Image heroSprite;

	public Button hireButton;

	private UnityAction hireTutorialCallback;

	public void SetHireTutorialCallback(UnityAction _hireTutorialCallback)
	{
		hireTutorialCallback = _hireTutorialCallback;
		hireButton.onClick.AddListener(hireTutorialCallback);
	}

	public void SetEnableClick(bool enableClick)
	{
		hireButton.interactable = enableClick;
	}

	public void SetActiveBackground(bool active)
	{
		background.DOFade(active ? 0.85f : 0, 0.01f);
		background.enabled = active;
	}

	/// <summary>
	/// The panel slides up to y 25 here and back down to y -220 after a hire.
	/// </summary>
	public void Show(Hero selectedHero)
	{
		SetActiveBackground(true);
		this.selectedHero = selectedHero;
		gameObject.SetActive(true);

		int heroLevel = GameDataManager.Instance.GetNewSavedGame().GetHeroLevel(selectedHero.heroClass);
		int hirePrice = (int) GameContants.GetHirePrice(selectedHero.heroClass, heroLevel);
		hireHeroText.text = "Hire " + selectedHero.heroClass;
		hirePriceText.text = GameContants.NumberToString(hirePrice);
		hireButton.interactable = hirePrice <= GameDataManager.Instance.GetNewSavedGame().GetGold();

		panel.DOAnchorPosY(25, 0.35f);
	}

	public void Hire()
	{
		var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
		int slotIndex =
			newSavedGame.AssignHeroToPartySlot(selectedHero.heroClass, selectedHero.GetHeroName());

		int heroLevel = newSavedGame.GetHeroLevel(selectedHero.heroClass);
		// The price is computed again here rather than kept from Show, using the level read after
		// the hero is placed.
		long hirePrice = GameContants.GetHirePrice(selectedHero.heroClass, heroLevel);
		newSavedGame.ModifyGold(-hirePrice);

		gameObject.SetActive(false);
		var partyScreen = GameManager.Instance.GetCurrentScreen<PartyScreen>();
		partyScreen.RefreshNumber();

		GameManager.Instance.GetCastle().RemoveHeroFromCastle(selectedHero);
		GameManager.Instance.GetCastle().RefreshWarpGate();

		// slotIndex is the slot returned by AssignHeroToPartySlot, so the equipment goes to the
		// newly hired member.
		GameDataManager.Instance.GetSavedInventory().AutoEquip(slotIndex, selectedHero.heroClass);

		selectedHero = null;
		panel.DOAnchorPosY(-220, 0.35f).OnComplete(() =>
		{
			SetActiveBackground(false);
			gameObject.SetActive(false);
		});
	}
}
