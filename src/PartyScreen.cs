/*
 * Runs the home screen where the party waits between fights. Start registers for purchase results,
 * starts the home music, initialises the panels and labels, and then either runs a tutorial
 * conversation or may offer the rate dialog. Most public methods are button handlers that show and
 * hide panels in pairs. Opening from the main screen dims it with the black background and hides
 * the share, rate and setting buttons; sub-panels swap places with the merchant menu under the
 * same dimming. Tutorial progress lives in the conversation dialog: callbacks on numbered
 * conversation entries move the pointing hand, and handlers advance the dialog when its current
 * tag matches their step. Gold from videos, offline time and the factory, and gems from purchases,
 * are written to the saved game before the labels are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

/// <summary>
/// Implements PurchaseManager.PurchaseListener so that OnSuccess and OnFailure receive store
/// results once Start has registered this screen.
/// </summary>
public class PartyScreen : GameScreen, PurchaseManager.PurchaseListener {
	// some screens need to know current hero index and show hero on top of background
	public static int CURRENT_SELECTED_PARY_SLOT_INDEX;

	/// <summary>
	/// Its active state doubles as the "a panel is open" flag read by IsPanelOpen, so every show
	/// and close pair must switch it on and off together.
	/// </summary>
	public Image blackBackground;
	public HeroDetailPanel heroDetailPanel;
	public Button startButton;
	public Button goButton;
	public Text goldText;
	public Text gemText;
	public GridLayoutGroup partySlotLayout;
	/// <summary>
	/// This sprite and greenButtonSprite are swapped onto heroButton by the once-a-second
	/// learning-skill check in UpdateLearningSkillTime.
	/// </summary>
	public Sprite normalButtonSprite;
	public Sprite greenButtonSprite;

	public Button settingButton;
	public Button rateButton;
	public Button shareButton;
	public Button refreshButton;

	public Button heroButton;
	public Button upgradePartyButton;
	public Button upgradeMasteryButton;
	public Button equipmentButton;

	public Hand hand;
	public ConversationDialog conversationDialog;

	// a list of sliding menu
	public MerchantMenuPanel merchantMenuPanel;
	public EquipmentShopPanel equipmentShopPanel;
	public HirePanel hirePanel;
	public UpgradePanel partyUpgradePanel;
	public UpgradePanel masteryUpgradePanel;
	public ArtifactPanel artifactPanel;
	public PromptPlayPanel promptPlayPanel;
	public OfflineGoldPanel offlineGoldPanel;
	public GoldFactoryPanel goldFactoryPanel;
	public ReloadDialog reloadDialog;
	public FinishLearningSkillPanel finishLearningSkillPanel;
	public InventoryPanel inventoryPanel;
	public ConfirmNextUniversePanel confirmNextUniversePanel;
	public SettingPanel settingPanel;
	public CreditsPanel creditsPanel;
	public GemShopPanel gemShopPanel;
	public RatePanel ratePanel;
	public IntervalRatePanel intervalRatePanel;
	public FreeBuffPanel freeBuffPanel;

	Hero currentSelectedHero;

	/// <summary>
	/// Holds only the most recent one-second check; each tick replaces it with a new sequence, and
	/// StopUpdateLearningSkillTime kills whichever one is current.
	/// </summary>
	Sequence updateLearningSkillSequence;

	// Use this for initialization
	protected override void Start () {
		// Registering here routes all later purchase results to OnSuccess and OnFailure.
		PurchaseManager.Instance.SetPurchaseListener (this);

		MusicManager.Instance.SetTrack (GameContants.BGMNames.BGM_HOME.Value);

		MusicManager.Instance.FadeIn (1.5f);

		// the game is closed normally, reset reload count
		GameDataManager.Instance.GetNewSavedGame ().ResetReloadCount ();

		heroDetailPanel.Init ();

		// enchant store index is generated every open app
		equipmentShopPanel.Init ();

		promptPlayPanel.Init ();

		artifactPanel.Init ();

		// Sets the gold and gem labels and the reload button visibility from the saved game before
		// any tutorial runs.
		RefreshNumber ();

		// True only when a tutorial conversation was started; the castle build and the rate dialog
		// below both depend on it.
		bool isInTutorial = UpdateTutorial ();

		// update all hero position on castle
		GameManager.Instance.GetCastle().BuildCastle(isInTutorial);

		// During a tutorial the rate dialog is not considered, and the main buttons stay hidden
		// until that tutorial's close or skip action shows them again.
		if (!isInTutorial) {
			UpdateIntervalRateDialog ();
		} else {
			SetEnableMainControlButton (false);
		}
	}

	/// <summary>
	/// Becomes true as soon as ShowBlackBackground runs and stays true through the fade-out until
	/// its OnComplete deactivates it, so an open request made during that fade is refused.
	/// </summary>
	public bool IsPanelOpen() {
		return blackBackground.gameObject.activeSelf;
	}

	/// <summary>
	/// On resume the offline gold is worked out first; ResetLastPauseTime then runs on both pause
	/// and resume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
		if (pauseStatus) {
			print ("Application Paused");
		} else {
			print ("Application Resume");

			UpdateOfflineGold ();
		}
		game.ResetLastPauseTime ();
	}

	#region gold factory action
	public void ShowGoldFactoryPanel() {
		merchantMenuPanel.Hide ();
		goldFactoryPanel.Show ();
	}

	public void CloseGoldFactoryPanel() {
		merchantMenuPanel.Show ();
		goldFactoryPanel.Hide ();
	}

	/// <summary>
	/// The total is read from the panel before the factory timer is reset, then doubled when asked:
	/// 1500 becomes 3000. The panel closes back to the merchant menu, which keeps the dimming on.
	/// </summary>
	public void TakeGoldFromFactory(bool isDouble) {
		long factoryGold = goldFactoryPanel.GetTotalGold ();
		if (isDouble) {
			factoryGold *= 2;
		}
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
		game.ResetGoldFactoryTime ();
		game.ModifyGold (factoryGold);
		RefreshGold ();
		SoundManager.Instance.Play ("sell_buy_item");

		CloseGoldFactoryPanel ();
	}

	public void WatchVideoForGoldFactory() {
		// A completed video pays double and an incomplete one pays the normal amount; any other ad
		// state pays nothing and leaves the panel open.
		MonetizationManager.Instance.ShowRewardVideo (delegate (string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete")) {
				TakeGoldFromFactory(true);
			} else if (adState.Equals("incentivized_result_incomplete")) {
				TakeGoldFromFactory(false);
			}
		});
	}
	#endregion

	#region offline gold action

	/// <summary>
	/// Records the pause time, then asks the saved game how much was earned offline. Nothing is
	/// paid here: a positive amount only schedules the panel, and CloseOfflineGoldPanel reads the
	/// amount again and credits it. Returns whether the panel was scheduled.
	/// </summary>
	public bool UpdateOfflineGold() {
		GameDataManager.Instance.GetNewSavedGame().UpdateLastPauseTime ();
		long offlineGold = GameDataManager.Instance.GetNewSavedGame ().GetOfflineGold ();

		if (offlineGold > 0) {
			Sequence s = DOTween.Sequence ();
			s.AppendCallback (delegate {
				ShowBlackBackground();
				SetEnableMainControlButton (false);
				offlineGoldPanel.Show (offlineGold);
			});
			// The delay applies to the whole sequence, so the dimming and the panel appear 0.35
			// seconds later, not at once.
			s.SetDelay (0.35f);
			s.Play ();

			return true;
		}

		return false;
	}

	public void WatchVideoForOfflineGold() {
		MonetizationManager.Instance.ShowRewardVideo (delegate (string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete")) {
				CloseOfflineGoldPanel(true);
			} else if (adState.Equals("incentivized_result_incomplete")) {
				CloseOfflineGoldPanel(false);
			}
		});
	}

	/// <summary>
	/// Analytics always receives the undoubled amount. For example, 500 gold over 30 minutes with
	/// doubling is tracked as 500 and credited as 1000. The stored amount is cleared only after it
	/// has been credited.
	/// </summary>
	public void CloseOfflineGoldPanel(bool isDouble) {
		HideBlackBackground ();
		SetEnableMainControlButton (true);
		offlineGoldPanel.Hide ();

		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
		long offlineGold = game.GetOfflineGold ();
		long offlineMin = game.GetOfflineMin ();
		if (isDouble) {
			AnalyticHelper.TrackShowOfflineGold (offlineMin, offlineGold, true);

			offlineGold *= 2;
		} else {
			AnalyticHelper.TrackShowOfflineGold (offlineMin, offlineGold, false);
		}
		
		game.ModifyGold (offlineGold);
		RefreshGold ();
		GameDataManager.Instance.GetNewSavedGame ().ResetOfflineGold ();
		SoundManager.Instance.Play ("sell_buy_item");
	}
	#endregion

	#region tutorial

	/// <summary>
	/// MerchantMeetsKnight takes priority. UpgradeHero runs only after FirstFight is finished and
	/// while UpgradeHero is not; in every other case no tutorial starts and false is returned.
	/// </summary>
	private bool UpdateTutorial() {
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();

		if (!game.IsTutorialFinish (GameContants.Tutorial.MerchantMeetsKnight.Value)) {
			UpdateMerchantMeetsKnighTutorial ();
			return true;
		} else if (!game.IsTutorialFinish (GameContants.Tutorial.UpgradeHero.Value) 
			&& game.IsTutorialFinish (GameContants.Tutorial.FirstFight.Value)) {
			UpdateUpgradeHeroTutorial ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Attaches step callbacks by position in the conversation list (4, 20, 24 and 26), so these
	/// numbers must match the conversation data. The hire button is disabled at the end, and step
	/// 24 is what enables it again.
	/// </summary>
	private void UpdateMerchantMeetsKnighTutorial() {
		conversationDialog.SetEnableSkipButton (true);

		// play dialog

		int tutorialIndex = GameContants.GetTutorialIndex (GameContants.Tutorial.MerchantMeetsKnight.Value);
		// Conversation lists are indexed by the tutorial's index from GameContants, not by its
		// value.
		ConversationList conversationList = GameDataManager.Instance.conversationLists [tutorialIndex];
		// after knight says hello and portal is spawned
		conversationList.GetConversationData (4).SetCallback (delegate {
			// knight may stand on portal
			GameManager.Instance.GetCastle ().GenerateHeroPosition (true);
		});
		// after player taps knight, show hand for tap hire panel
		conversationList.GetConversationData (20).SetCallback (ShowHandOnKnight);
		// after player taps hire button, show hand for tap portal
		conversationList.GetConversationData (24).SetCallback (delegate {
			ShowHandOnHirePanel ();
			hirePanel.SetEnableHireButton (true);

			// make conversation panel gone so that player still see knight chat
			conversationDialog.SetActiveBackground (false);
		});
		// need to wait for the animation play end
		conversationList.GetConversationData (26).SetCallback (delegate {
			ShowHandOnPortal ();
		});

		// A normal finish marks the tutorial done and brings the main buttons back. The skip
		// action also hides the hand, places the heroes and opens up the hire and prompt panels,
		// because a skip can happen at any step.
		conversationDialog.SetCloseButtonAction (delegate {
			promptPlayPanel.SetEnableCloseButton (false);
			hirePanel.SetEnableHireButton (false);
			SetEnableMainControlButton (true);
			GameDataManager.Instance.GetNewSavedGame ().FinishTutorial (GameContants.Tutorial.MerchantMeetsKnight.Value);
		});
		conversationDialog.SetSkipButtonAction (delegate {
			HideHand ();
			GameManager.Instance.GetCastle().GenerateHeroPosition(true);
			promptPlayPanel.SetEnableCloseButton (true);
			hirePanel.SetEnableHireButton (true);
			hirePanel.SetEnableCloseButton (true);
			SetEnableMainControlButton (true);
			GameDataManager.Instance.GetNewSavedGame ().FinishTutorial (GameContants.Tutorial.MerchantMeetsKnight.Value);
		});

		conversationDialog.ShowConversation (conversationList);

		// reset this state
		hirePanel.SetEnableHireButton (false);
	}

	/// <summary>
	/// Adds 20 gold when the player has less than 20, so 5 becomes 25, which gives them something
	/// to spend on the level-up step. The setting button stays hidden until close or skip shows it
	/// again.
	/// </summary>
	private void UpdateUpgradeHeroTutorial() {
		if (GameDataManager.Instance.GetNewSavedGame ().GetGold () < 20) {
			GameDataManager.Instance.GetNewSavedGame ().ModifyGold (20);
			RefreshNumber ();
		}
		settingButton.gameObject.SetActive (false);

		conversationDialog.SetEnableSkipButton (true);

		// play dialog
		int tutorialIndex = GameContants.GetTutorialIndex (GameContants.Tutorial.UpgradeHero.Value);
		ConversationList conversationList = GameDataManager.Instance.conversationLists [tutorialIndex];
		// after knight start arrive, move him to valid position
		conversationList.GetConversationData (1).SetCallback (delegate {
			GameManager.Instance.GetCastle().GenerateHeroPosition(true);
		});
		// after knight was mention merchant, point to merchant and enable 'open merchant menu'
		conversationList.GetConversationData (7).SetCallback (ShowHandOnMerchant);
		// after knight ask to upgrade, point to hero button
		conversationList.GetConversationData (8).SetCallback (ShowHandOnUpgradeHeroButton);
		// after knight says to select sword, point to button
		conversationList.GetConversationData (12).SetCallback (delegate {
			// hide conversation panel so that player can see the level up button
			conversationDialog.gameObject.SetActive(false);
			ShowHandOnLevelUpButton();

			// The detail panel runs this once the player levels up; the hidden dialog comes back
			// and moves past step 12.
			heroDetailPanel.SetLevelUpTutorialCallback(delegate {
				HideHand();
				conversationDialog.gameObject.SetActive(true);

				conversationDialog.NextConversation();
			});
		});
		// Close and skip both undo the locks that ShowMerchantPanel and ShowHeroListPanel set
		// during tutorial steps: the merchant sub-buttons and the detail panel's close button,
		// scroll and skill buttons.
		conversationDialog.SetCloseButtonAction (delegate {
			GameDataManager.Instance.GetNewSavedGame ().FinishTutorial(GameContants.Tutorial.UpgradeHero.Value);
			SetEnableMainControlButton (true);
			upgradePartyButton.interactable = true;
			upgradeMasteryButton.interactable = true;
			equipmentButton.interactable = true;
			settingButton.gameObject.SetActive (true);

			merchantMenuPanel.SetEnabledCloseButton(true);
			heroDetailPanel.SetEnabledCloseButton(true);
			heroDetailPanel.SetEnabledScrollRect(true);
			heroDetailPanel.SetEnabledSkillButtons(true);
		});
		conversationDialog.SetSkipButtonAction (delegate {
			GameDataManager.Instance.GetNewSavedGame ().FinishTutorial(GameContants.Tutorial.UpgradeHero.Value);
			GameManager.Instance.GetCastle().GenerateHeroPosition(true);
			SetEnableMainControlButton (true);
			upgradePartyButton.interactable = true;
			upgradeMasteryButton.interactable = true;
			equipmentButton.interactable = true;

			merchantMenuPanel.SetEnabledCloseButton(true);
			heroDetailPanel.SetEnabledCloseButton(true);
			heroDetailPanel.SetEnabledScrollRect(true);
			heroDetailPanel.SetEnabledSkillButtons(true);
		});

		conversationDialog.ShowConversation (conversationList);
	}

	/// <summary>
	/// Waits one second once, then calls UpdateLearningSkillTime, which keeps running itself from
	/// then on.
	/// </summary>
	private void StartUpdateLearningSkill() {
		Sequence s = DOTween.Sequence ();
		s.AppendCallback (UpdateFinishLearningSkill);
		s.SetDelay (1f);
		s.Play ();
	}

	private void UpdateFinishLearningSkill() {
		UpdateLearningSkillTime ();
	}

	private void ShowHandOnKnight() {
		Hero knight = GameManager.Instance.GetCastle ().GetKnight ();
		// The offset is in world units because the knight is a scene object; the hand methods for
		// UI buttons below use RectTransform offsets instead.
		hand.ShowWordTransform (knight.transform, new Vector3 (0.5f, -0.2f, 0f));
	}

	private void ShowHandOnHirePanel() {
		hand.ShowRectTransform (hirePanel.hireButton.transform, new Vector3 (-2f, 0f, 0f));
	}

	private void ShowHandOnPortal() {
		WarpGate warpGate = GameManager.Instance.GetCastle ().GetWarpGate ();
		hand.ShowWordTransform (warpGate.transform, new Vector3 (0.5f, -0.2f, 0f));
	}

	private void ShowHandOnMerchant() {
		Merchant merchant = GameManager.Instance.GetCastle ().GetMerchant ();
		hand.ShowWordTransform (merchant.transform, new Vector3 (0.5f, -0.2f, 0f));
	}

	private void ShowHandOnUpgradeHeroButton() {
		hand.ShowRectTransform (heroButton.transform, new Vector3 (5f, -30f, 0f));
	}

	private void ShowHandOnLevelUpButton() {
		RectTransform rectTransform = heroDetailPanel.GetUpgradeButtonTransform ();
		hand.ShowRectTransform (rectTransform, new Vector3 (45f, 5f, 0f));
	}

	private void HideHand() {
		hand.Hide ();
	}
	#endregion

	/// <summary>
	/// Each tick waits one second, turns the hero button green when a learning skill has finished
	/// or back to normal otherwise, and then starts the next tick. The sprite is assigned only when
	/// it differs from the current one.
	/// </summary>
	public void UpdateLearningSkillTime() {
		updateLearningSkillSequence = DOTween.Sequence ();
		updateLearningSkillSequence.AppendCallback (delegate {
			Image buttonImage = heroButton.GetComponent<Image>();
			if (GameDataManager.Instance.GetNewSavedGame().HasFinishedLearningSkillProcess()) {
				if (buttonImage.sprite != greenButtonSprite) {
					buttonImage.sprite = greenButtonSprite;
				}
			} else {
				if (buttonImage.sprite != normalButtonSprite) {
					buttonImage.sprite = normalButtonSprite;
				}
			}

			UpdateLearningSkillTime();
		});
		updateLearningSkillSequence.SetDelay (1f);
		updateLearningSkillSequence.Play ();
	}

	private void StopUpdateLearningSkillTime() {
		if (updateLearningSkillSequence != null) {
			updateLearningSkillSequence.Kill ();
		}
	}

	/// <summary>
	/// Besides refreshing the numbers, this moves the tutorial along: if the conversation is
	/// waiting on the TapHire tag, the refresh counts as that step being done, so the hand is
	/// hidden and the dialog advances.
	/// </summary>
	public void RefreshNumber() {
		// show reload button if player has the right - no matter for tutorial
		UpdateRefreshButton ();

		RefreshGold ();
		RefreshGem ();

		if (conversationDialog.IsShowing () && conversationDialog.GetCurrentConversationTag ().Equals (GameContants.TutorialEvent.TapHire.Value)) {
			HideHand ();
			conversationDialog.EnableNextButton ();
			conversationDialog.NextConversation ();
		}
	}

	private void UpdateRefreshButton() {
		// The reload button appears only once ReloadButtonUpgrade has a level above 0.
		bool show = GameDataManager.Instance.GetNewSavedGame ().GetUpgradeLevel (GameContants.PartyUpgrade.ReloadButtonUpgrade.Value) > 0;
		refreshButton.gameObject.SetActive (show);
	}

	/// <summary>
	/// Touching heroes in the castle is turned off while the detail panel is up. At the
	/// TapUpgradeHero step, the close button, scrolling and skill buttons are locked so that only
	/// the level-up button is usable.
	/// </summary>
	public void ShowHeroListPanel() {
		// sometime player is able to spam too fast
		if (!heroDetailPanel.gameObject.activeSelf) {
			GameManager.Instance.GetCastle().SetEnableTouchHero(false);
			heroDetailPanel.Show ();
			merchantMenuPanel.Hide ();
		}

		// tutorial
		if (conversationDialog.IsShowing()) {
			if (conversationDialog.GetCurrentConversationTag ().Equals(GameContants.TutorialEvent.TapUpgradeHero.Value)) {
				heroDetailPanel.SetEnabledCloseButton(false);
				heroDetailPanel.SetEnabledScrollRect(false);
				heroDetailPanel.SetEnabledSkillButtons(false);
				conversationDialog.SetActiveBackground (true);
				conversationDialog.NextConversation ();
				HideHand ();
			}
		}
	}

	public void CloseHeroListPanel() {
		heroDetailPanel.Hide ();
		merchantMenuPanel.Show ();
	}

	public void StartGameButton() {
		GameManager.Instance.StartGameplayLoadingScreen();
	}

	/// <summary>
	/// The background becomes active at once, which makes IsPanelOpen true, and then fades to 0.8
	/// alpha over PANEL_MOVE_UP_TIME.
	/// </summary>
	public void ShowBlackBackground() {
		blackBackground.gameObject.SetActive (true);

		blackBackground.DOFade (0.8f, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void HideBlackBackground() {
		// Deactivation waits for the fade to finish, so the background keeps blocking input until
		// then.
		blackBackground.DOFade (0f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete (delegate {
			blackBackground.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Switches whole GameObjects on or off rather than interactable, so the buttons vanish instead
	/// of greying out.
	/// </summary>
	public void SetEnableMainControlButton(bool enable) {
		shareButton.gameObject.SetActive (enable);
		rateButton.gameObject.SetActive (enable);
		settingButton.gameObject.SetActive (enable);
	}

	#region setting action
	public void ShowSettingPanel() {
		ShowBlackBackground ();
		SetEnableMainControlButton (false);

		settingPanel.Show ();
	}

	public void CloseSettingPanel() {
		HideBlackBackground ();
		SetEnableMainControlButton (true);

		settingPanel.Hide ();
	}

	public void ShowCreditPanel() {
		settingPanel.Hide ();
		creditsPanel.Show ();
	}

	public void CloseCreditPanel() {
		creditsPanel.Hide ();
		settingPanel.Show ();
	}

	public void ShowGemShopPanle() {
		gemShopPanel.Show ();
	}

	public void CloseGemShopPanel() {
		gemShopPanel.Hide ();
	}

	public void ShowRatePanel() {
		ratePanel.Show ();
		settingPanel.Hide ();
	}

	public void CloseRatePanel() {
		ratePanel.Hide ();
		settingPanel.Show ();
	}
	#endregion

	#region update rate dialog
	private void UpdateIntervalRateDialog() {
		// no play now if offline gold is shown
		if (offlineGoldPanel.gameObject.activeSelf) {
			return;
		}

		// Whether to show is left entirely to the panel's ShouldShow.
		if (intervalRatePanel.ShouldShow ()) {
			ShowIntervalRateDialog ();
		}
	}

	public void ShowIntervalRateDialog() {
		SetEnableMainControlButton (false);

		ShowBlackBackground ();
		intervalRatePanel.Show ();
	}

	public void CloseIntervalRateDialog() {
		SetEnableMainControlButton (true);

		HideBlackBackground ();
		intervalRatePanel.Hide ();
	}
	#endregion

	#region free gold
	public void ShowFreeBuffPanel() {
		merchantMenuPanel.Hide ();
		freeBuffPanel.Show ();
	}

	public void CloseFreeBuffPanel() {
		merchantMenuPanel.Show ();
		freeBuffPanel.Hide ();
	}

	public void WatchVideoForFreeBuff() {
		// A completed video grants the buff, records the player's maximum floor, refreshes the
		// castle display and closes the panel; an incomplete one just closes it; any other state
		// leaves it open.
		MonetizationManager.Instance.ShowRewardVideo (delegate (string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete")) {
				NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
				game.GiveFreeBuff ();

				AnalyticHelper.TrackWatchFreeBuff(game.maxReachedFloor);

				// update on party screen
				GameManager.Instance.GetCastle().RefreshFreeBuff();

				CloseFreeBuffPanel();
			} else if (adState.Equals("incentivized_result_incomplete")) {
				CloseFreeBuffPanel();
			}
		});
	}
	#endregion

	#region merchant panel action

	/// <summary>
	/// Refused while any dimmed panel is open. At the TapMerchant tutorial step, the merchant close
	/// button and the party upgrade, mastery and equipment buttons are locked so that only the hero
	/// button remains. The dialog hides for 0.7 seconds, then comes back and advances.
	/// </summary>
	public void ShowMerchantPanel() {
		if (IsPanelOpen ()) {
			return;
		}

		SetEnableMainControlButton (false);

		Debug.Log ("open merchant menu");
		ShowBlackBackground ();

		merchantMenuPanel.Show ();
	
		// tutorial
		if (conversationDialog.IsShowing()) {
			if (conversationDialog.GetCurrentConversationTag ().Equals(GameContants.TutorialEvent.TapMerchant.Value)) {
				merchantMenuPanel.SetEnabledCloseButton(false);
				upgradePartyButton.interactable = false;
				upgradeMasteryButton.interactable = false;
				equipmentButton.interactable = false;
				HideHand ();
				conversationDialog.gameObject.SetActive(false);
				Sequence s = DOTween.Sequence ();
				s.AppendCallback (delegate {
					conversationDialog.gameObject.SetActive(true);
					conversationDialog.NextConversation ();
				});
				s.SetDelay (0.7f);
				s.Play ();
			}
		}

	}

	public void CloseMerchantPanel() {
		HideBlackBackground ();

		merchantMenuPanel.Hide ();

		SetEnableMainControlButton (true);
	}

	/// <summary>
	/// Only the merchant menu is hidden here, so the dimming stays on for the equipment shop; the
	/// other sub-panel pairs below follow the same pattern.
	/// </summary>
	public void ShowEquipmentShopPanel() {
		merchantMenuPanel.Hide ();
		equipmentShopPanel.Show ();
	}

	public void CloseEquipmentShopPanel() {
		merchantMenuPanel.Show ();
		equipmentShopPanel.Hide (false);
	}
	#endregion

	#region hire panel action
	/// <summary>
	/// In the tutorial branch both of the hire panel's buttons start disabled; the callback on
	/// conversation step 24 enables the hire button later.
	/// </summary>
	public void ShowHirePanel(Hero hero) {
		if (IsPanelOpen ()) {
			return;
		}
		// tutorial: a conversation lets the hire panel open at its knight step only
		if (conversationDialog.IsShowing() && !conversationDialog.GetCurrentConversationTag ().Equals(GameContants.TutorialEvent.TapKnight.Value)) {
			return;
		}

		SetEnableMainControlButton (false);

		ShowBlackBackground ();
	
		// tutorial: the knight step, as the check above leaves no other
		if (conversationDialog.IsShowing()) {
			hirePanel.Show(hero);

			hirePanel.SetEnableHireButton(false);
			hirePanel.SetEnableCloseButton(false);
			HideHand ();
			conversationDialog.SetActiveBackground (true);
			conversationDialog.EnableNextButton ();
			conversationDialog.NextConversation ();
		} else {
			Debug.Log ("show hire dialog");
			hirePanel.Show(hero);
		}
	}

	public void CloseHirePanel() {
		SetEnableMainControlButton (true);
		
		HideBlackBackground ();

		hirePanel.Hide();
	}
	#endregion

	/// <summary>
	/// Both labels are formatted by GameContants.NumberToString from the saved values.
	/// </summary>
	public void RefreshGold() {
		long playerGold = GameDataManager.Instance.GetNewSavedGame ().GetGold ();
		goldText.text = GameContants.NumberToString(playerGold);
	}

	public void RefreshGem() {
		long playerGem = GameDataManager.Instance.GetNewSavedGame ().GetGem ();
		gemText.text = GameContants.NumberToString(playerGem);
	}

	#region reload dialog
	public void ShowReloadPanel() {
		SetEnableMainControlButton (false);

		ShowBlackBackground ();

		reloadDialog.Show ();
	}

	public void CloseReloadPanel() {
		SetEnableMainControlButton (true);

		HideBlackBackground ();

		reloadDialog.Hide ();
	}
	#endregion

	public void ShowGoButton() {
		goButton.gameObject.SetActive (true);
	}

	#region prompt play menu
	/// <summary>
	/// In the tutorial branch the dialog advances before the prompt panel opens, and the panel's
	/// close button is disabled so the player has to go on.
	/// </summary>
	public void OpenPromptPlayPanel() {
		if (IsPanelOpen ()) {
			return;
		}
		// tutorial: a conversation lets the prompt panel open at its portal step only
		if (conversationDialog.IsShowing() && !conversationDialog.GetCurrentConversationTag ().Equals(GameContants.TutorialEvent.TapPortal.Value)) {
			return;
		}
		SetEnableMainControlButton (false);

		ShowBlackBackground ();

		// tutorial: the portal step, as the check above leaves no other
		if (conversationDialog.IsShowing()) {
			HideHand();
			conversationDialog.SetActiveBackground(true);
			conversationDialog.EnableNextButton();
			conversationDialog.NextConversation ();
			promptPlayPanel.Show();
			promptPlayPanel.SetEnableCloseButton(false);
		} else {
			promptPlayPanel.Show ();
		}
	}

	public void ClosePromptPlayPanel() {
		HideBlackBackground ();
		SetEnableMainControlButton (true);

		promptPlayPanel.Hide (false);
	}

	/// <summary>
	/// The prompt panel is hidden with true here, unlike the false used when it closes for good,
	/// and the hero panel opens at the given index; ClosePromptHeroPanel shows the prompt panel
	/// again.
	/// </summary>
	public void ShowPromptHeroPanel(int index) {
		promptPlayPanel.Hide (true);

		promptPlayPanel.ShowPromptHeroPanel (index);
	}

	public void ClosePromptHeroPanel() {
		promptPlayPanel.promptHeroPanel.Hide ();

		promptPlayPanel.Show ();
	}
	#endregion

	#region inventory panel
	public void ShowInventoryPanel() {
		// no inventory panel
	}

	#endregion

	#region party upgrade
	/// <summary>
	/// While IntroducePartyUpgrade is unfinished, the gold check decides. Below
	/// GetMinGoldForUnlockPartyUpgradeTutorial only a conversation is shown and the panel stays
	/// shut. At or above it the panel opens with the intro conversation, and both close and skip
	/// mark both tutorials finished. Once the intro is finished the panel just opens.
	/// </summary>
	public void OpenPartyUpgradePanel() {
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
		if (!game.IsTutorialFinish (GameContants.Tutorial.IntroducePartyUpgrade.Value)) {
			if (!game.IsTutorialFinish (GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value)) {
				if (game.GetGold () < GameContants.GetMinGoldForUnlockPartyUpgradeTutorial ()) {
					int tutorialIndex = GameContants.GetTutorialIndex (GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value);
					ConversationList conversationList = GameDataManager.Instance.conversationLists [tutorialIndex];

					conversationDialog.SetEnableSkipButton (false);
					// nothing to do at its end: an earlier tutorial's close action must not run again
					conversationDialog.SetCloseButtonAction (null);
					conversationDialog.ShowConversation (conversationList);
					conversationDialog.SetActiveBackground (true);
				} else {
					merchantMenuPanel.Hide ();
					partyUpgradePanel.Show ();

					int tutorialIndex = GameContants.GetTutorialIndex (GameContants.Tutorial.IntroducePartyUpgrade.Value);
					ConversationList conversationList = GameDataManager.Instance.conversationLists [tutorialIndex];

					conversationDialog.SetEnableSkipButton (true);
					conversationDialog.ShowConversation (conversationList);
					conversationDialog.SetActiveBackground (true);

					conversationDialog.SetCloseButtonAction (delegate {
						game.FinishTutorial(GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value);
						game.FinishTutorial(GameContants.Tutorial.IntroducePartyUpgrade.Value);
					});
					conversationDialog.SetSkipButtonAction (delegate {
						game.FinishTutorial(GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value);
						game.FinishTutorial(GameContants.Tutorial.IntroducePartyUpgrade.Value);
					});
				}
			}
		} else {
			merchantMenuPanel.Hide ();
			partyUpgradePanel.Show ();
		}
	}

	public void ClosePartyUpgradePanel() {
		partyUpgradePanel.Hide ();
		merchantMenuPanel.Show ();
	}
	#endregion

	/// <summary>
	/// Unlike the party upgrade panel, this one opens without hiding the merchant menu.
	/// </summary>
	public void OpenMasteryUpgradePanel() {
		masteryUpgradePanel.Show ();
	}

	public void CloseMasteryUpgradePanel() {
		masteryUpgradePanel.Hide ();
	}

	/// <summary>
	/// Adds 999999999 to the saved gold and updates the label.
	/// </summary>
	public void Gold() {
		GameDataManager.Instance.GetNewSavedGame ().ModifyGold (999999999);
		RefreshGold ();
	}

	public void Reset() {
		GameDataManager.Instance.Reset ();
	}

	#region artifact
	public void OpenArtifactPanel() {
		merchantMenuPanel.Hide ();
		artifactPanel.Show ();
	}

	public void closeArtifactPanel() {
		merchantMenuPanel.Show ();
		artifactPanel.Hide ();
	}

	/// <summary>
	/// isFirstTime is read before DefeatBoss, so the first call asks for a drop as a first defeat
	/// and later calls do not.
	/// </summary>
	public void TestArtifact() {
		bool isFirstTime = !GameDataManager.Instance.GetNewSavedGame ().IsBossDefeated (GameContants.Boss.Level100.Value);
		if (isFirstTime) {
			GameDataManager.Instance.GetNewSavedGame ().DefeatBoss (GameContants.Boss.Level100.Value);
		}
		int artifactIndex = GameContants.DropArtifact (GameContants.Boss.Level100.Value, isFirstTime);
	}
	#endregion

	#region next universe
	public void ShowConfirmNextUniversePanel() {
		confirmNextUniversePanel.Show ();

		merchantMenuPanel.Hide ();
	}

	public void CloseConfirmNextUniversePanel() {
		confirmNextUniversePanel.Hide ();

		merchantMenuPanel.Show ();
	}

	/// <summary>
	/// Analytics receives the next index as current plus one, so 3 is reported as 4; the
	/// currentUniverse field is not changed here before the loading screen starts.
	/// </summary>
	public void ProceedToTheNextUniverse() {
		confirmNextUniversePanel.Hide ();

		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame ();
		int nextUniverseIndex = game.currentUniverse + 1;
		int maxReachFloor = game.GetMaxReachFloor ();
		AnalyticHelper.TrackProceedToNextUniverse (nextUniverseIndex, maxReachFloor);

		GameManager.Instance.StartPartyLoadingScreenFromNextUniverse();
	}

	/// <summary>
	/// Saves at once, so the universe goes back to 1 even if the app closes right after.
	/// </summary>
	public void ResetUniverse() {
		GameDataManager.Instance.GetNewSavedGame ().currentUniverse = 1;
		GameDataManager.Instance.Save ();
	}
	#endregion

	public void Rate() {
		MobileHelper.RateGame ();
	}

	public void Share() {
		MobileHelper.ShareGame ();
	}

	#region IAP processing
	/// <summary>
	/// Any successful purchase turns ads off before the product is handled. The product id is
	/// matched by ordinal prefix: unlock, gem_pack or max_level. For unlock and max_level the key
	/// comes from PurchaseManager.ProductId. An already unlocked hero is not unlocked again, but
	/// the panel update, sound and analytics still run.
	/// </summary>
	public void OnSuccess(Product purchasedProduct) {
		GameDataManager.Instance.GetNewSavedGame().SetEnableAds(false);

		NewSavedGame newSavedGame = GameDataManager.Instance.GetNewSavedGame ();

		string purchasedProductID = purchasedProduct.definition.id;
		if (purchasedProductID.StartsWith ("unlock", System.StringComparison.Ordinal)) {
			string key = PurchaseManager.ProductId.GetKeyOfProductID(purchasedProductID);

			// this should be unlocked for real or if not, this is a bug (can only open store screen if 
			// player has spent some money upgrade the hero
			if (!newSavedGame.IsHeroUnlocked(key)) {
				newSavedGame.UnlockHero (key);
			}

			heroDetailPanel.UpdateHeroPanel (key);
			SoundManager.Instance.Play ("Fantasy_Epic_Power_Up_2");

			AnalyticHelper.TrackUnlockHero (key, true);
		} else if (purchasedProductID.StartsWith ("gem_pack", System.StringComparison.Ordinal)) {
			// The pack size comes from the id's suffix; when no suffix matches, 0 gems are added
			// and no size is tracked.
			int gem = 0;
			if (purchasedProductID.EndsWith("large", System.StringComparison.Ordinal)) {
				gem = GameContants.Values.LARGE_GEM;

				AnalyticHelper.TrackPurchaseLargeGem();
			} else if (purchasedProductID.EndsWith("medium", System.StringComparison.Ordinal)) {
				gem = GameContants.Values.MEDIUM_GEM;

				AnalyticHelper.TrackPurchaseMediumGem();
			} else if (purchasedProductID.EndsWith("small", System.StringComparison.Ordinal)) {
				gem = GameContants.Values.SMALL_GEM;

				AnalyticHelper.TrackPurchaseSmallGem();
			} else if (purchasedProductID.EndsWith("tiny", System.StringComparison.Ordinal)) {
				gem = GameContants.Values.TINY_GEM;

				AnalyticHelper.TrackPurchaseTinyGem();
			}
			GameDataManager.Instance.GetNewSavedGame ().ModifyGem(gem);

			RefreshGem();
			gemShopPanel.RefreshGem();
		} else if (purchasedProductID.StartsWith ("max_level", System.StringComparison.Ordinal)) {
			string key = PurchaseManager.ProductId.GetKeyOfProductID(purchasedProductID);
			newSavedGame.MaxLevelPartyUpgrade(key);

			partyUpgradePanel.UpdateSelectedItem();
			SoundManager.Instance.Play("Fantasy_Game_Positive_Unlock_5");

			AnalyticHelper.TrackUpgradePartyIAP(key);
		}
	}

	/// <summary>
	/// Present because the listener interface requires it; a failed purchase changes nothing.
	/// </summary>
	public void OnFailure() {
	}
	#endregion

	#region test
	/// <summary>
	/// Logs boss stats for floors 10, 20 and so on up to 100 against a level-1 hero. For example,
	/// loop value 3 gives boss floor 30, whose monster level comes from
	/// GetMonsterLevelByDungeonFloor.
	/// </summary>
	public void TestBossStats() {
		int heroLevel = 1;
		for (int floor = 1; floor <= 10; floor++) {
			int bossFloor = floor * 10;
			int monsterLevel = GameContants.GetMonsterLevelByDungeonFloor (bossFloor);
			Stats stats = UnitStatsGenerator.GetStatsForMiniMeleeBoss (monsterLevel, heroLevel);

			Debug.Log (string.Format ("floor: {0}, level: {1}, hp: {2}, dmg {3} ~ {4}", bossFloor, monsterLevel, stats.health.Max, stats.minAttack.Max, stats.maxAttack.Max));
		}
	}
	#endregion
}
