/*
 * Lets the player choose a ten-floor group to warp to and pay gold to start there. UpdateFloor
 * reads the saved current floor and snaps to the first floor of its group, and Next and Previous
 * step between groups. Each step refreshes the label and the Go button. SetIsPartyEmpty should be
 * called before the button is refreshed, because its flag gates the button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DungeonFloorPanel : MonoBehaviour {
    public RectTransform panel;
    public Text          floorText;
    /// <summary>
    /// currentFloor caps how far Next can go, and firstFloor is the group start on display, such as
    /// 1, 11 or 21.
    /// </summary>
    private int          currentFloor;
    private int          firstFloor;
    public  Button       goButton;
    public  Text         priceText;
    private bool         isPartyEmpty;

    public void SetIsPartyEmpty(bool isPartyEmpty) {
        this.isPartyEmpty = isPartyEmpty;
    }

    public void Show() {
        panel.DOAnchorPosY(0, 0.25f);
        gameObject.SetActive(true);
    }

    public void UpdateFloor() {
        currentFloor = GameDataManager.Instance.GetNewSavedGame().GetCurrentFloor();
        firstFloor   = GetFirstDungeonFloor(currentFloor);
        UpdateFloorText();
    }

    public void UpdateGoButton() {
        var price = GameContants.GetWarpPrice(firstFloor);
        // The button is enabled only when the gold covers the price for firstFloor and the party
        // has someone in it.
        goButton.interactable = GameDataManager.Instance.GetNewSavedGame().GetGold() >= price && !isPartyEmpty;
        priceText.text        = $"Go\n{price} golds";
    }

    public void Close() {
        panel.DOAnchorPosY(-830, 0.25f).OnComplete(() => { gameObject.SetActive(false); });
    }

    public void Next() {
        // Next never passes the group that holds currentFloor. With currentFloor 25, firstFloor 11
        // moves to 21, but 21 stays at 21 because 31 > 25.
        int floorTemp = (firstFloor + 10 > currentFloor) ? firstFloor : (firstFloor + 10); 
        Debug.Log("floorTemp: " + floorTemp);
        firstFloor = GetFirstDungeonFloor(floorTemp);
        UpdateFloorText();
    }

    public void Previous() {
        // Previous is clamped at the first group: firstFloor 1 gives -9, which becomes 1, so the
        // group stays at 1.
        int floorTemp = (firstFloor - 10 < 0) ? 1 : (firstFloor - 10);
        if (floorTemp <= 0) {
            return;
        }
        firstFloor = GetFirstDungeonFloor(floorTemp);
        UpdateFloorText();
    }
    
    private void UpdateFloorText() {
        floorText.text = "Floor\n" + firstFloor;
        UpdateGoButton();
    }

    public void Go() {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        for (int i = 0; i != 4; i++) {
            string heroClass                           = savedGame.GetHeroClassFromPartyIndex(i);
            if (!heroClass.Equals(GameContants.HeroClass.None.Value)) {
                AnalyticHelper.TrackChooseHero(heroClass);
            }
        }
        MusicManager.Instance.FadeOut(1.5f);
        // The price is read before the test-floor override, so the charge follows the group the
        // player picked.
        var price = GameContants.GetWarpPrice(firstFloor);
        savedGame.ModifyGold(-price);
        GameManager.Instance.GetCurrentScreen<PartyScreen>().RefreshGold();
        if (GameDataManager.Instance.enableTestFloor) {
            firstFloor = GameDataManager.Instance.testFloor;
        }
        savedGame.SetCurrentFloor(firstFloor);
        GameManager.Instance.GetCastle().Stop();
        GameManager.Instance.StartGameplayLoadingScreen();
    }

    /// <summary>
    /// Maps a positive floor to the start of its group: 15 becomes 10 and then 11, 20 becomes 10
    /// and then 11, and 10 becomes 0 and then 1. Either branch leaves a multiple of ten, so the +1
    /// always applies.
    /// </summary>
    private int GetFirstDungeonFloor(int floor) {
        if (floor % 10 == 0) {
            floor -= 10;
        }
        else {
            floor -= floor % 10;
        }

        if (floor % 10 == 0) {
            floor += 1;
        }
        return floor;
    }
}
