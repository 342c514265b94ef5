/*
 * Drives the in-run HUD and overlays: the gold, gem and floor labels, the pause and game-over
 * panels, the boss HP bar, and the boss and artifact panels, all over a shared dimmed background.
 * Init refreshes the labels and prepares the boss panel. If the first-fight tutorial is
 * unfinished, it also shows that conversation and keeps the pause button hidden until the dialog
 * is closed or skipped. The boss flow runs ShowUnlockArtifactPanel, which stores the boss key,
 * then the parameterless ShowBossPanel, which reads that key back; closing or continuing from the
 * boss panel clears the move wait and schedules the next turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;

public class GameplayScreen : GameScreen
{
	// Top Panel
	// ------------------------
	public HeroHUD hud;
	public List<HpBar> hpBars;

	[Header("Parent")]
	public Image blackBackground;
	public ShopScreen shopScreen;
	public PausePanel pausePanel;
	public PrepareHeroScreen prepareHeroScreen;
	public GameOverPanel gameOverPanel;
	public Image test;
	public Text goldText;
	public Text gemText;
	public Button shopButton;
	public Button pauseButton;
	public GameObject floorPanel;
	public Text floorText;
	public Button heroButton;
	public Button dungeonButton;
	public Button raidButton;

	public List<HeroGameplayPanel> heroPanels;

	public ConversationDialog conversationDialog;

	public BossPanel bossPanel;
	public UnlockArtifactPanel unlockArtifactPanel;
	private string bossKey;
	public GameObject bossHpPanel;
	public ImageAnimation bossImageAnimation;
	public HpBar bossHpBar;
	public Text bossName;

	//
	// Unity Service
	// 

	override protected void Start()
	{
		// the rune shop overlay pauses the run until its close button unpauses it
		shopButton.onClick.AddListener(() => {
			GameplayManager.Instance.SetPause(true);
			shopScreen.gameObject.SetActive(true);
		});
	}

	public void Init(List<Hero> heroes)
	{
		UpdateGoldText();
		UpdateGemText();

		this.bossPanel.Init();

		// The tutorial is checked before the dungeon is generated so that the generator receives
		// the tutorial flag.
		bool tutorial = this.UpdateTutorial();

		GameplayManager.Instance.GenerateDungeon(tutorial);

		if (tutorial)
			this.SetEnablePauseButton(false);
	}

	/// <summary>
	/// Returns true and starts the first-fight tutorial dialog only when the saved game has not
	/// recorded that tutorial as finished.
	/// </summary>
	bool UpdateTutorial() {
		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();		
		if (!savedGame.IsTutorialFinish(GameContants.Tutorial.FirstFight.Value))
		{
			this.UpdateFirstFightTutorial();
			return true;
		}

		return false;
	}

	void UpdateFirstFightTutorial()
	{
		int tutorialIndex = GameContants.GetTutorialIndex(GameContants.Tutorial.FirstFight.Value);

		ConversationList conversationList = GameDataManager.Instance.conversationLists[tutorialIndex];
		
		// Close and skip do the same three things: bring the pause button back, mark the tutorial
		// finished so UpdateTutorial skips it next time, and advance the turn after 0.35 s.
		this.conversationDialog.SetCloseButtonAction(
			delegate
			{
				this.SetEnablePauseButton(true);
				GameDataManager.Instance.GetNewSavedGame().FinishTutorial(GameContants.Tutorial.FirstFight.Value);
				GameplayManager.Instance.NextTurn(0.35f); 
			}
		);

		this.conversationDialog.SetSkipButtonAction(
			delegate
			{
				this.SetEnablePauseButton(true);
				GameDataManager.Instance.GetNewSavedGame().FinishTutorial(GameContants.Tutorial.FirstFight.Value);
				GameplayManager.Instance.NextTurn(0.35f); 
			}
		);

		// Both actions are set before the dialog opens, because ShowConversation runs the first
		// step at once and, on the last entry, wires the stored close action onto the next button.
		conversationDialog.ShowConversation(conversationList);
	}

	//
	// Gameplay Screen
	// 

	public void ShowPausePanel()
	{
		this.pauseButton.gameObject.SetActive(false);

		GameplayManager.Instance.SetPause(true);
		ShowBlackBackground();
		pausePanel.Show();
	}

	//
	// Pause Panel
	// 

	public void HidePausePanel()
	{                          
		this.pauseButton.gameObject.SetActive(true);

		GameplayManager.Instance.SetPause(false);

		MonetizationManager.Instance.HideAdmobBanner();
		
		HideBackBackground();
		pausePanel.Hide();
	}

	public void Pause()
	{
		GameplayManager.Instance.SetPause(true);
	}

	public void Resume()
	{
		GameplayManager.Instance.SetPause(false);
	}

	/// <summary>
	/// Unlike RestartAtBossLevel, this resets the saved floor and adds a play count before the
	/// level restarts.
	/// </summary>
	public void Restart()
	{
		this.bossPanel.Hide();
		this.HideBackBackground();

		MonetizationManager.Instance.HideAdmobBanner();

		GameDataManager.Instance.GetNewSavedGame().RestartDungeonFloor();
		GameDataManager.Instance.GetNewSavedGame().IncreasePlayTimeCounts();

		GameplayManager.Instance.RestartBossLevel();
	}

	public void RestartAtBossLevel()
	{
		// bossKey is set only by ShowUnlockArtifactPanel, so it is null here if that method has
		// not run yet.
		AnalyticHelper.TrackRestartAtBossLevel(this.bossKey);

		GameplayManager.Instance.RestartBossLevel();

		this.HideBackBackground();
		this.bossPanel.Hide();
	}

	/// <summary>
	/// Folds bonus gold into the save, clears earned gold and the floor, and counts the play before
	/// ending the game.
	/// </summary>
	public void Quit()
	{
		MonetizationManager.Instance.HideAdmobBanner();

		GameDataManager.Instance.GetNewSavedGame().ApplyBonusGold();
		GameDataManager.Instance.GetNewSavedGame().ResetEarnedGold();		
		GameDataManager.Instance.GetNewSavedGame().ResetDungeonFloor();
		GameDataManager.Instance.GetNewSavedGame().IncreasePlayTimeCounts();

		GameManager.Instance.EndGame();
	}

	void OpenPrepareHeroScreen()
	{
		Debug.Log("OpenPrepareHeroScreen");
		GameplayManager.Instance.SetPause(true);
		prepareHeroScreen.gameObject.SetActive(true);
	}

	//
	// GUI
	// 

	public void UpdateDungeonFloorText()
	{
		int floor = GameDataManager.Instance.GetNewSavedGame().GetCurrentFloor();
		floorText.text = "Floor: " + floor;
	}

	public void UpdateHeroLevelText()
	{
	}

	public void UpdateGoldText()
	{
		long gold = GameDataManager.Instance.GetNewSavedGame().GetGold();
		goldText.text = GameContants.NumberToString(gold);
	}

	public void UpdateGemText()
	{
		gemText.text = GameContants.NumberToString(GameDataManager.Instance.GetNewSavedGame().GetGem());
	}

	/// <summary>
	/// The flag only reaches the log: the game-over panel is shown either way, with pause, floor
	/// and boss HP hidden behind the dimmed background.
	/// </summary>
	public void SetEnabledGameOverScreen(bool enabled)
	{
		this.ShowBlackBackground();
		this.bossHpPanel.gameObject.SetActive(false);

		this.SetEnablePauseButton(false);
		this.floorPanel.gameObject.SetActive(false);
		gameOverPanel.Show();
		Debug.Log("Game over: " + enabled);
	}

	/// <summary>
	/// Returns early when already visible with no fade running; a fade still running, as a hide, is
	/// stopped and the fade-in starts again.
	/// </summary>
	public void ShowBlackBackground()
	{
		if (this.blackBackground.gameObject.activeSelf && DOTween.Kill(blackBackground) == 0)
			return;
		
		blackBackground.gameObject.SetActive(true);
		blackBackground.DOFade(0.8f, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	/// <summary>
	/// The object is deactivated only after the fade finishes, unless a show stops the fade first.
	/// </summary>
	public void HideBackBackground()
	{                  
		blackBackground.DOFade(0, GameContants.Values.PANEL_MOVE_DOWN_TIME).
						OnComplete(delegate { blackBackground.gameObject.SetActive(false); });
	}

	public void ChangeSpeed()
	{
		// Toggles a flag held on GameContants.Values, so the change is shared beyond this screen.
		GameContants.Values.SPEED_MODE = !GameContants.Values.SPEED_MODE;
	}

	public void HidePauseAndFloor()
	{
		this.pauseButton.gameObject.SetActive(false);
		this.floorPanel.gameObject.SetActive(false);
	}

	public void SetEnablePauseButton(bool enable) {
		this.pauseButton.gameObject.SetActive(enable);
	}

	public void SetEnableFloorPanel(bool enable) {
		this.floorPanel.gameObject.SetActive(enable);
	}

	/// <summary>
	/// Stores the boss key for the later parameterless ShowBossPanel and hides pause, floor and
	/// boss HP; ContinueFromBossPanel brings pause and floor back.
	/// </summary>
	public void ShowUnlockArtifactPanel(string bossKey, int artifactIndex) {
		this.bossKey = bossKey;
		this.SetEnablePauseButton(false);
		this.SetEnableFloorPanel(false);
		this.bossHpPanel.SetActive(false);

		this.unlockArtifactPanel.Show(bossKey, artifactIndex);
		this.ShowBlackBackground();
	}

	public void ShowBossPanel() {
		this.unlockArtifactPanel.Hide();
		this.ShowBossPanel(this.bossKey);
	}

	public void ShowBossPanel(string bossKey)
	{
		MonetizationManager.Instance.ShowInterstitial();

		MonetizationManager.Instance.IncreaseInterstitialCount();

		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
		int currentFloor = savedGame.GetCurrentFloor();
		int currentUniverse = savedGame.currentUniverse;

		// Continue is offered only below the universe's floor limit. Universe 2 gives a limit of
		// 200, so floor 150 enables the button and floor 200 does not.
		this.bossPanel.SetEnableContinueButton(currentFloor < currentUniverse * 100);
		this.bossPanel.SetEnableMainMenuButton(true);

		Boss bossData = GameDataManager.Instance.GetBossData(bossKey);
		BossEquipment equipment = GameDataManager.Instance.GetBossEquipment(bossKey);
		bossPanel.ShowData(bossData, equipment);
		bossPanel.Show();

		
		this.ShowBlackBackground();

		this.bossHpPanel.gameObject.SetActive(false);
	}

	public void CloseBossPanel()
	{
		this.HideBackBackground();

		this.bossPanel.Hide();
		
		// The move wait is cleared before NextTurn is scheduled, here after 0.15 s.
		GameplayManager.Instance.SetHaveToWaitBeforeMove(false);
		GameplayManager.Instance.NextTurn(0.15f);
	}

	/// <summary>
	/// Does the same as CloseBossPanel, but also restores the pause button and floor panel that
	/// were hidden when the artifact panel opened.
	/// </summary>
	public void ContinueFromBossPanel() {
		this.HideBackBackground();
		this.bossPanel.Hide();

		this.SetEnablePauseButton(true);
		this.SetEnableFloorPanel(true);

		GameplayManager.Instance.SetHaveToWaitBeforeMove(false);
		GameplayManager.Instance.NextTurn(0.15f);
	}

	/// <summary>
	/// Binds the HP bar to the boss and reactivates it, because HpBar deactivates itself when its
	/// unit dies.
	/// </summary>
	public void SetBoss(Monster boss) {
		bossName.text = boss.unitName;

		bossHpBar.AttachedUnit = boss;
		
		bossHpBar.gameObject.SetActive(true);

		this.bossHpPanel.SetActive(true);
	}

	public void SetEnableBossPanel(bool enable) {
		this.bossHpPanel.SetActive(enable);
	}
}
