/*
 * Persistent singleton that shows one UI screen at a time and moves the player between screens
 * behind fade transitions. Most transition methods fade the fadeBackground overlay to opaque, then
 * after SCREEN_FADE_DELAY_TIME a DOTween callback destroys the current screen, instantiates the
 * next prefab under the canvas through CreateGameScreen and LoadUI, and fades back in.
 * Loading-screen transitions schedule a second, later callback that moves on to the next stage.
 * Alongside the screen it keeps the party castle and the gameplay manager, creating and destroying
 * them as the flow passes between party and gameplay. It also maps hero class names to sprite
 * lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    [HideInInspector]
    public static GameManager Instance;

    public GameObject gameRoot;
    public RectTransform canvas;
    /// <summary>
    /// Overlay image cross-faded to alpha 1 to hide a screen change and back to 0 to reveal the new
    /// screen.
    /// </summary>
    public Image fadeBackground;
    /// <summary>
    /// The one screen shown at a time, replaced and destroyed by CreateGameScreen.
    /// </summary>
    private GameScreen currentScreen;
    /// <summary>
    /// Kept between runs; null until the first StartGameplayScreen, and again after EndGame.
    /// </summary>
    private GameplayManager currentGameplayManager;
    public MainMenuTopPanel mainMenuTopPanel;

    public LoadingScreen loadingScreenPrefab;
    public TutorialLoadingScreen tutorialLoadingScreenPrefab;
    public PartyScreen partyScreenPrefab;
    public MainMenuScreen mainMenuScreenPrefab;
    public SavedSlotScreen savedSlotScreenPrefab;
    public HeroCreationScreen heroCreationScreenPrefab;
    public PrepareHeroScreen prepareHeroScreenPrefab;
    public HeroSelectionScreen heroSelectionScreenPrefab;
    public GameplayScreen gameplayScreenPrefab;
    public GameplayManager gameplayManagerPrefab;
    public GameplayScreen gameplayScreen;
    public CastleBuilder castlePrefab;
    /// <summary>
    /// Castle for the party screen, created by StartPartyScreen and destroyed when gameplay or the
    /// next universe starts.
    /// </summary>
    private CastleBuilder currentCastleBuilder;

    //Hero sprites
    public List<Sprite> knightSprites;
    public List<Sprite> thiefSprites;
    public List<Sprite> priestSprites;
    public List<Sprite> archerSprites;
    public List<Sprite> wizardSprites;
    public List<Sprite> barbarianSprites;
    public List<Sprite> druidSprites;
    public List<Sprite> bardSprites;
    public List<Sprite> paladinSprites;
    public List<Sprite> templarSprites;
    public List<Sprite> necromancerSprites;
    /// <summary>
    /// Filled in Start and keyed by hero class Value; null before Start runs.
    /// </summary>
    public Dictionary<string, List<Sprite>> heroSpriteDictionary;
    public bool testGameplay = true;

    /// <summary>
    /// A duplicate instance destroys its own object and keeps no root alive.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy (gameObject);
            return;
        }

        // DontDestroyOnLoad acts on root objects, so the whole hierarchy this manager sits in
        // survives scene loads, not just this object.
        DontDestroyOnLoad (this.transform.root.gameObject);
    }

    // Use this for initialization
    void Start() {
        // Keeps the device display from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        // Init arguments: no tween recycling, safe mode on, default logging.
        DOTween.Init(false, true, LogBehaviour.Default);

        // Constants come first because the dictionary below reads HeroClass values, and the data
        // manager is ready before StartInitialLoadingScreen reads saved game state.
        GameContants.Init();
        GameDataManager.Instance.Init();
        GameDataManager.Instance.InitVersion();
        MonetizationManager.Instance.Init();
        GooglePlayGameManager.Instance.Init();

        // Add throws ArgumentException if two classes share a Value, and a class not added here
        // has no entry.
        heroSpriteDictionary = new Dictionary<string, List<Sprite>>();
        heroSpriteDictionary.Add(GameContants.HeroClass.Knight.Value, knightSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Thief.Value, thiefSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Priest.Value, priestSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Archer.Value, archerSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Wizard.Value, wizardSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Barbarian.Value, barbarianSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Druid.Value, druidSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Paladin.Value, paladinSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Templar.Value, templarSprites);
        heroSpriteDictionary.Add(GameContants.HeroClass.Necromancer.Value, necromancerSprites);

        StartInitialLoadingScreen();
    }

    public List<Sprite> GetHeroSprite(string heroClass) {
        // Throws KeyNotFoundException for a class with no entry, and NullReferenceException if
        // called before Start builds the dictionary.
        return heroSpriteDictionary[heroClass];
    }


    #region SCREEN TRANSITION
    /// <summary>
    /// Only the start is delayed: after delay seconds the overlay begins fading to opaque over time
    /// seconds on unscaled time, while the sequence holding the callback runs on DOTween's default
    /// scaled time.
    /// </summary>
    public void FadeScreenOut(float time, float delay = 0f) {
        Sequence s = DOTween.Sequence();
        s.AppendCallback(delegate {
            fadeBackground.CrossFadeAlpha(1f, time, true);
        });
        s.SetDelay(delay);
        s.Play();
    }

    /// <summary>
    /// Mirror of FadeScreenOut, fading the overlay to transparent.
    /// </summary>
    public void FadeScreenIn(float time, float delay = 0f) {
        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            fadeBackground.CrossFadeAlpha(0f, time, true);
        });
        s.SetDelay(delay);
        s.Play();
    }

    private void DestroyCurrentScreen() {
        if (currentScreen != null) {
            // DestroyImmediate removes the screen at once rather than at frame end, so the new
            // screen is created with the old one already gone; the field stays set, but Unity's
            // overloaded == makes it compare equal to null, so a second call does nothing.
            DestroyImmediate(currentScreen.gameObject);
        }
    }

    public T GetCurrentScreen<T>() where T : GameScreen {
        // Direct cast: throws InvalidCastException if the current screen is not a T.
        return (T) currentScreen;
    }

    public CastleBuilder GetCastle() {
        return currentCastleBuilder;
    }

    /// <summary>
    /// Order matters: Instantiate runs an active prefab's Awake at once, so UI is set before LoadUI
    /// reads it, while Start, and with it SetupTopPanel, runs later, after LoadUI has handed over
    /// mainMenuTopPanel.
    /// </summary>
    private T CreateGameScreen<T>(T prefab) where T : GameScreen {
        DestroyCurrentScreen();
        T ui = Instantiate(prefab);
        currentScreen = ui;
        LoadUI(ui);

        return ui;
    }

    public void LoadUI(GameScreen screen) {
        screen.mainMenuTopPanel = mainMenuTopPanel;

        #region NEW IMPLEMENTATION
        RectTransform screenUI = screen.UI;
        // SetParent keeps world position and scale, so offsets and scale are reset below.
        screenUI.SetParent(canvas);
        // The first sibling renders first, so every other child of the canvas draws on top of the
        // screen.
        screenUI.SetSiblingIndex(0);

        // Zero offsets put the rect's edges exactly on its anchors; with stretched anchors the
        // screen fills the canvas.
        screenUI.offsetMin = new Vector2(0, 0);
        screenUI.offsetMax = new Vector2(0, 0);

        screenUI.localScale = new Vector3(1, 1, 1);

        #endregion
    }

    /// <summary>
    /// Unlike the other transitions, it fades in at once and creates the loading screen
    /// immediately, then calls LoadMainMenu after a fixed 2.5 seconds.
    /// </summary>
    public void StartMainMenuLoadingScreen() {
        FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);

        LoadingScreen loadingScreen = CreateGameScreen(loadingScreenPrefab);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            loadingScreen.LoadMainMenu();
        });
        s.SetDelay(2.5f);
        s.Play();
    }

    public void StartMainMenuScreen() {
        // The swap waits SCREEN_FADE_DELAY_TIME, not SCREEN_FADE_OUT_TIME, so the old screen is
        // fully hidden when destroyed only if the first is at least the second; the same holds for
        // every transition below.
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            MainMenuScreen mainMenu = CreateGameScreen(mainMenuScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void StartHeroSelectionScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            HeroSelectionScreen heroSelectionScreen = CreateGameScreen(heroSelectionScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }


    public void StartSavedSlotScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            SavedSlotScreen savedSlotScreen = CreateGameScreen(savedSlotScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void StartHeroCreationScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            HeroCreationScreen heroCreationScreen = CreateGameScreen(heroCreationScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void StartPrepareHeroScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            Debug.Log("StartPrepareHeroScreen");
            PrepareHeroScreen prepareHeroSelectionScreen = CreateGameScreen(prepareHeroScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void StartInitialLoadingScreen() {
        // Clears earned gold, the party slot and party equipment before the loading screen shows.
        GameDataManager.Instance.GetNewSavedGame().ResetEarnedGold();
        GameDataManager.Instance.GetNewSavedGame().ResetPartySlot();
        GameDataManager.Instance.GetSavedInventory().ResetPartyMemberEquipment();

        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        // Null until the first callback runs; the second callback, delayed SCREEN_FADE_IN_TIME
        // longer, reads it. For example, with a delay of 0.5 and a fade-in of 0.3, the screen
        // appears at 0.5 s and LoadPartyScren runs at 0.8 s, once the fade-in ends.
        LoadingScreen loadingScreen = null;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            loadingScreen = CreateGameScreen(loadingScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();

        s = DOTween.Sequence();
        s.AppendCallback(delegate {
            loadingScreen.LoadPartyScren();
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME + GameContants.Values.SCREEN_FADE_IN_TIME);
        s.Play();
    }

    /// <summary>
    /// Uses the tutorial loading screen and waits LOADING_SCREEN_DELAY after it appears before
    /// calling LoadGameplay.
    /// </summary>
    public void StartGameplayLoadingScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        TutorialLoadingScreen loadingScreen = null;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            loadingScreen = CreateGameScreen(tutorialLoadingScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();

        s = DOTween.Sequence();
        s.AppendCallback(delegate {
            loadingScreen.LoadGameplay();
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME + GameContants.Values.LOADING_SCREEN_DELAY);
        s.Play();
    }

    public void StartPartyLoadingScreen() {
        // After the same resets as StartInitialLoadingScreen, it shows the tutorial loading
        // screen, then hands over to StartPartyScreen, which runs its own fade-out and swap.
        GameDataManager.Instance.GetNewSavedGame().ResetEarnedGold();
        GameDataManager.Instance.GetNewSavedGame().ResetPartySlot();
        GameDataManager.Instance.GetSavedInventory().ResetPartyMemberEquipment();

        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        TutorialLoadingScreen loadingScreen = null;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            loadingScreen = CreateGameScreen(tutorialLoadingScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();

        s = DOTween.Sequence();
        s.AppendCallback(delegate {
            StartPartyScreen();
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME + GameContants.Values.LOADING_SCREEN_DELAY);
        s.Play();
    }

    /// <summary>
    /// As in StartInitialLoadingScreen, loading starts after the fade-in, once the loading screen's
    /// Start has run.
    /// </summary>
    public void StartPartyLoadingScreenFromNextUniverse() {
        // Only the party slot is reset; earned gold and equipment carry over into the next
        // universe.
        GameDataManager.Instance.GetNewSavedGame().ResetPartySlot();

        // The castle stops at once, but its object lives on under the fade until the callback
        // destroys it.
        currentCastleBuilder.Stop();

        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        LoadingScreen loadingScreen = null;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            // The universe advances at swap time, after the fade-out has begun and before the
            // loading screen is created.
            GameDataManager.Instance.ProceedToTheNextUniverse();
            loadingScreen = CreateGameScreen(loadingScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);

            if (currentCastleBuilder != null) {
                // Destroy takes effect at frame end, so the object is deactivated first to hide it
                // and stop its updates at once; afterwards the field compares equal to null, so
                // StartPartyScreen builds a new castle.
                currentCastleBuilder.gameObject.SetActive(false);
                Destroy(currentCastleBuilder.gameObject);
            }
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();

        s = DOTween.Sequence();
        s.AppendCallback(delegate {
            loadingScreen.LoadPartyScren();
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME + GameContants.Values.SCREEN_FADE_IN_TIME);
        s.Play();
    }

    public void RestartGame() {
        // Reuses the existing gameplay manager: it shows the loading screen, then, at the fade
        // delay plus the fade-in time, resets gold and dungeon floor and swaps in a new gameplay
        // screen.
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        LoadingScreen loadingScreen = null;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            loadingScreen = CreateGameScreen(loadingScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();

        s = DOTween.Sequence();
        s.AppendCallback(delegate {
            GameDataManager.Instance.GetNewSavedGame().ResetEarnedGold();
            GameDataManager.Instance.GetNewSavedGame().ResetDungeonFloor();
            // Destroys the loading screen now; the DestroyCurrentScreen inside CreateGameScreen
            // then finds the field equal to null and does nothing.
            DestroyCurrentScreen();

            gameplayScreen = CreateGameScreen(gameplayScreenPrefab);
            // The manager is re-initialised with the new screen's hud and hp bars before its
            // buttons are re-enabled.
            currentGameplayManager.Init(gameplayScreen.hud, gameplayScreen.hpBars);
            GameplayManager.Instance.SetEnabledAllButton(true);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME + GameContants.Values.SCREEN_FADE_IN_TIME);
        s.Play();
    }

    public void StartPartyScreen() {
        // FindGameObjectsWithTag returns only active objects, so inactive passive effects stay;
        // those found are destroyed before the fade starts.
        GameObject[] passiveEffects = GameObject.FindGameObjectsWithTag("PassiveEffect");
        for (int i = 0; i != passiveEffects.Length; i++) {
            Destroy(passiveEffects[i]);
        }

        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            PartyScreen partyScreen = CreateGameScreen(partyScreenPrefab);
            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);

            // Any earlier castle is destroyed so only one exists, and a new one is created each
            // time this screen is shown.
            if (currentCastleBuilder != null) {
                Destroy(currentCastleBuilder.gameObject);
            }
            currentCastleBuilder = Instantiate(castlePrefab);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void StartGameplayScreen() {
        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {
            // Gold is reset at swap time, not when the method is called.
            GameDataManager.Instance.GetNewSavedGame().ResetEarnedGold();

            gameplayScreen = CreateGameScreen(gameplayScreenPrefab);
            if (currentCastleBuilder != null) {
                currentCastleBuilder.gameObject.SetActive(false);
                Destroy(currentCastleBuilder.gameObject);
            }

            // The gameplay manager is created only once and reused across runs, and initialised for
            // each new screen. EndGame destroys it so the next run builds a new one.
            if (currentGameplayManager == null) {
                currentGameplayManager = Instantiate(gameplayManagerPrefab);
            }
            currentGameplayManager.Init(gameplayScreen.hud, gameplayScreen.hpBars);
            // The screen gets the heroes only after the manager's Init has run with this screen's
            // hud and hp bars.
            gameplayScreen.Init(currentGameplayManager.heroes);

            FadeScreenIn(GameContants.Values.SCREEN_FADE_IN_TIME, 0f);
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }

    public void EndGame() {
        // DOTween sequences run on scaled time by default, so the delayed callback below would
        // never fire while timeScale is 0; timeScale is reset first.
        Time.timeScale = 1f;

        FadeScreenOut(GameContants.Values.SCREEN_FADE_OUT_TIME, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(()=> {
            // Removed immediately, so the manager is already gone, and its field equal to null,
            // when StartPartyLoadingScreen begins.
            DestroyImmediate(currentGameplayManager.gameObject);

            // StartPartyLoadingScreen resets gold, party slot and equipment and fades out again
            // over an overlay that is already opaque.
            StartPartyLoadingScreen();

            Debug.Log("end game");
        });
        s.SetDelay(GameContants.Values.SCREEN_FADE_DELAY_TIME);
        s.Play();
    }
    #endregion
}
