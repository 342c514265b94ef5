/*
 * Gameplay screen that refreshes the hero stat panel each time it is enabled and can start the
 * gameplay loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrepareHeroScreen : GameScreen {
    public HeroStatPanel heroStatPanel;
    public DungeonPanel dungeonPanel;
    public Button       closeButton;

    private void Start() {
        // Closing unpauses gameplay and refreshes hero stats, passing false.
        closeButton.onClick.AddListener(() => {
            GameplayManager.Instance.SetPause(false);
            GameplayManager.Instance.RefreshHeroStats(false);
        });
    }

    private void OnEnable() {
        heroStatPanel.RefreshData();
    }
    
    public void RefreshHeroData() {
    }

    public void StartGame() {
        GameManager.Instance.StartGameplayLoadingScreen();
    }
}
