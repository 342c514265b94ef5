/*
 * Switches the main-menu panels (main, saved slots, hero creation and prepare hero) on and off,
 * and tracks which one is showing so the back button can undo the last step. Choosing a slot
 * stores its index on GameDataManager for the screens that follow. StartGame hands off to the
 * loading scene with a gameplay target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainMenuScreen : GameScreen
{
	private enum MainMenuScreenState {
		FirstScreen,
		SavedGameScreen,
		CreateHeroScreen,
		PrepareHeroScreen,
		HeroSelectionScreen
	};

	/// <summary>
	/// Using new on an enum yields its zero value, FirstScreen, so the menu starts in its first
	/// state.
	/// </summary>
	MainMenuScreenState mainMenuScreenState = new MainMenuScreenState();

	[HideInInspector]
	public static MainMenuScreen Instance;

	// Front Panel
	// --------------------------------
	public GameObject mainMenuPanel;
	public GameObject savedSlotPanel;
	public GameObject createHeroPanel;
	public List<HeroCreationPanel> heroPanels;
	public List<SavedSlotPanel> savedSlots;

	public GameObject prepareHeroPanel;
	public HeroStatPanel heroStatPanel;

	public List<Sprite> knightSprites;
	public List<Sprite> thiefSprites;
	public List<Sprite> wizardSprites;
	public List<Sprite> archerSprites;
	public List<Sprite> barbarianSprites;
	public List<Sprite> druidSprites;
	public List<Sprite> templarSprites;
	public List<Sprite> necromancerSprites;

	void Start()
	{
		base.Start();
		mainMenuTopPanel.Disable();
	}

	// Save and Load
	// ---------------------------------------
	public void ShowSavedSlotPanel() {
	}

	public void RefreshSavedHeroSlots() {
	}

	public void BackButton() {
		// FirstScreen and HeroSelectionScreen have no case here, so the button does nothing in
		// those states.
		switch (this.mainMenuScreenState) {
			case MainMenuScreenState.FirstScreen:
				break;
			case MainMenuScreenState.SavedGameScreen:
				this.BackFromSavedGameScreen();
				break;
			case MainMenuScreenState.CreateHeroScreen:
				this.BackFromCreateHeroScreen();
				break;
			case MainMenuScreenState.PrepareHeroScreen:
				this.BackFromPrepareHeroScreen();
				break;
		}
	}


	public void BackFromSavedGameScreen() {
		mainMenuPanel.SetActive(true);
		savedSlotPanel.SetActive(false);
	}

	public void BackFromCreteHeroScreen() {
		Debug.Log("back from create hero panel");
		createHeroPanel.SetActive(true);

		this.mainMenuScreenState = MainMenuScreenState.SavedGameScreen;
	}

	/// <summary>
	/// Returns from hero creation to the saved slot panel and sets the state to SavedGameScreen.
	/// </summary>
	public void BackFromCreateHeroScreen() {
		// this will go back to saved miner screen instead for main menu
		Debug.Log("back from hero list panel");

		savedSlotPanel.SetActive(true);
		createHeroPanel.SetActive(false);

		this.mainMenuScreenState = MainMenuScreenState.SavedGameScreen;
	}

	public void BackFromPrepareHeroScreen() {
		this.mainMenuScreenState = MainMenuScreenState.SavedGameScreen;
		this.prepareHeroPanel.SetActive(false);
		this.savedSlotPanel.SetActive(true);
	}

	/// <summary>
	/// Records the chosen slot for hero creation and re-checks each creation panel's unlock state
	/// every time the creation panel opens.
	/// </summary>
	public void NewSavedSlot(int slot) {
			this.mainMenuScreenState = MainMenuScreenState.CreateHeroScreen;

			GameDataManager.Instance.currentSelectedSavedSlot = slot;

			this.savedSlotPanel.SetActive(false);
			this.createHeroPanel.SetActive(true);
			foreach (HeroCreationPanel heroPanel in this.heroPanels) {
				heroPanel.UpdateUnlock();
			}
	}

	public void SelectHero(string heroClass)
	{
		createHeroPanel.SetActive(false);
	}

	public void CreateHeroButton()
	{
		
	}

	public void DeleteSavedHero(SavedSlotPanel savedHeroSlot)
	{
	}

	//
	// Prepare Hero
	// 

	public void ShowPrepareHeroPanel(int savedIndex)
	{
		this.mainMenuScreenState = MainMenuScreenState.PrepareHeroScreen;

		GameDataManager.Instance.currentSelectedSavedSlot = savedIndex;
		this.savedSlotPanel.SetActive(false);
		this.prepareHeroPanel.SetActive(true);
	}

	public void ShowHeroSelectionScreen()
	{
		// BackButton has no case for this state; the hero selection screen's own top-panel action
		// returns to the main menu instead.
		this.mainMenuScreenState = MainMenuScreenState.HeroSelectionScreen;
		GameManager.Instance.StartHeroSelectionScreen();
	}

	/// <summary>
	/// The target is kept on GameDataManager because a non-additive scene load unloads this scene
	/// and its objects.
	/// </summary>
	public void StartGame(){
		GameDataManager.Instance.loadingScreenType = GameContants.LOADING_SCREEN_TYPE.TO_GAMEPLAY;
		SceneManager.LoadSceneAsync(GameContants.LOADING_SCENE_NAME);
	}
}
