/*
 * Drives the main menu's top bar. Each Enable overload refreshes the coin display, shows the bar
 * and installs caller-supplied click events on a subset of its buttons; the overloads handle back
 * only, back with dungeon and raid, or all four. Disable clears the back, dungeon and raid
 * listeners and hides those two buttons along with the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTopPanel : MonoBehaviour
{
    public Button buyCoinButton;
    public Button backButton;
    public Button statsButton;
    public Button dungeonButton;
    public Button raidButton;
    public Text coinText;

    private void Start() {
        UpdateCoin();
    }

    public void Enable(Button.ButtonClickedEvent onClickedCallback) {

        UpdateCoin();

        this.gameObject.SetActive(true);
        backButton.onClick.RemoveAllListeners();
        // The caller's event object itself becomes the button's onClick, so RemoveAllListeners on
        // a later Enable or Disable empties that same object for anyone still holding it.
        backButton.onClick = onClickedCallback;
        backButton.enabled = true;
    }

    /// <summary>
    /// Unlike the one-argument overload, this also shows the dungeon and raid buttons. The
    /// single-callback overload leaves them as they were.
    /// </summary>
    public void Enable(Button.ButtonClickedEvent onClickedBack, Button.ButtonClickedEvent onClickedDungeon, Button.ButtonClickedEvent onClickedRaid) {

        UpdateCoin();

        this.gameObject.SetActive(true);

        backButton.onClick.RemoveAllListeners();
        backButton.onClick = onClickedBack;
        backButton.enabled = true;

        dungeonButton.gameObject.SetActive(true);
        dungeonButton.onClick.RemoveAllListeners();
        dungeonButton.onClick = onClickedDungeon;
        dungeonButton.enabled = true;

        raidButton.gameObject.SetActive(true);
        raidButton.onClick.RemoveAllListeners();
        raidButton.onClick = onClickedRaid;
        raidButton.enabled = true;
    }


    /// <summary>
    /// This overload wires the stats button as well.
    /// </summary>
    public void Enable(Button.ButtonClickedEvent onClickedBack, Button.ButtonClickedEvent onClickedStats , Button.ButtonClickedEvent onClickedDungeon, Button.ButtonClickedEvent onClickedRaid) {

        UpdateCoin();
        this.gameObject.SetActive(true);

        backButton.onClick.RemoveAllListeners();
        backButton.onClick = onClickedBack;
        backButton.enabled = true;

        // The stats button's visibility is not changed here, only its click event.
        statsButton.onClick.RemoveAllListeners();
        statsButton.onClick = onClickedStats;
        statsButton.enabled = true;

        dungeonButton.gameObject.SetActive(true);
        dungeonButton.onClick.RemoveAllListeners();
        dungeonButton.onClick = onClickedDungeon;
        dungeonButton.enabled = true;

        raidButton.gameObject.SetActive(true);
        raidButton.onClick.RemoveAllListeners();
        raidButton.onClick = onClickedRaid;
        raidButton.enabled = true;

        Debug.Log("top panel Enable");
    }

    /// <summary>
    /// The stats button keeps its listeners and stays visible, because only back, dungeon and raid
    /// are cleared.
    /// </summary>
    public void Disable() {
        backButton.onClick.RemoveAllListeners();
        dungeonButton.onClick.RemoveAllListeners();
        raidButton.onClick.RemoveAllListeners();

        dungeonButton.gameObject.SetActive(false);
        raidButton.gameObject.SetActive(false);

        this.gameObject.SetActive(false);
        Debug.Log("top panel disable");
    }


    public void UpdateCoin() {
    }
}
