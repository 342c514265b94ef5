/*
 * Confirmation panel for hiring a hero tapped in the castle, showing its class, name, price and
 * animation. Show caches the hero and blocks touching castle heroes. Hire places the hero in a
 * party slot, charges the price, restores the party screen controls, removes the hero from the
 * castle and auto-equips the new slot, then calls Hide. Touching heroes is enabled again only when
 * the Hide slide finishes, so the castle stays locked while the panel is open or closing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = System.Random;

public class HirePanel : MonoBehaviour
{
	public RectTransform panel;
	public Image background;
	
	private Hero selectedHero;
	
	public Text hireHeroText;
	public Text heroNameText;
	public Text hirePriceText;
	public ImageAnimation heroAnimation;
	
	public Button hireButton;
	public Button closeButton;

	private UnityAction hireTutorialCallback;

	public void SetHireTutorialCallback(UnityAction _hireTutorialCallback)
	{
		hireTutorialCallback = _hireTutorialCallback;
		hireButton.onClick.AddListener(hireTutorialCallback);
	}
	
	public void SetEnableHireButton(bool enableClick)
	{
		hireButton.interactable = enableClick;
	}

	public void SetEnableCloseButton(bool enableClick)
	{
		closeButton.interactable = enableClick;
	}

	public void SetActiveBackground(bool active)
	{
		background.DOFade(active ? 0.85f : 0, 0.01f);
		background.enabled = active;
	}

	public void Show(Hero selectedHero)
	{
		this.selectedHero = selectedHero;
		GameManager.Instance.GetCastle().SetEnableTouchHero(false);
		gameObject.SetActive(true);

		int heroLevel = GameDataManager.Instance.GetNewSavedGame().GetHeroLevel(selectedHero.heroClass);
		int hirePrice = (int) GameContants.GetHirePrice(selectedHero.heroClass, heroLevel);
		hireHeroText.text = $"Do you want to hire this {selectedHero.heroClass}?";
		heroNameText.text = selectedHero.GetHeroName();
		hirePriceText.text = GameContants.NumberToString(hirePrice);
		// The preview plays the selected hero's own animation frames.
		heroAnimation.sprites = selectedHero.spriteAnimation.sprites;
		// Hiring needs both enough saved gold and a free party slot; if either fails, the button
		// stays disabled.
		hireButton.interactable =
			hirePrice <= GameDataManager.Instance.GetNewSavedGame().GetGold() &&
			!GameDataManager.Instance.GetNewSavedGame().IsPartyFull();

		panel.DOAnchorPosY(-60, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void Hire()
	{
		var newSavedGame = GameDataManager.Instance.GetNewSavedGame();
		int slotIndex =
			newSavedGame.AssignHeroToPartySlot(selectedHero.heroClass, selectedHero.GetHeroName());

		int heroLevel = newSavedGame.GetHeroLevel(selectedHero.heroClass);
		long hirePrice = GameContants.GetHirePrice(selectedHero.heroClass, heroLevel);
		newSavedGame.ModifyGold(-hirePrice);

		var partyScreen = GameManager.Instance.GetCurrentScreen<PartyScreen>();
		partyScreen.RefreshNumber();
		partyScreen.SetEnableMainControlButton(true);
		partyScreen.HideBlackBackground();

		GameManager.Instance.GetCastle().RemoveHeroFromCastle(selectedHero);
		GameManager.Instance.GetCastle().RefreshWarpGate();

		GameDataManager.Instance.GetSavedInventory().AutoEquip(slotIndex, selectedHero.heroClass);

		Hide();
	}

	public void Hide()
	{
		// selectedHero is cleared before the slide starts, so nothing should read it after Hide
		// begins.
		selectedHero = null;
		panel.DOAnchorPosY(-1800, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
		{
			GameManager.Instance.GetCastle().SetEnableTouchHero(true);
			gameObject.SetActive(false);
		});
	}
}
