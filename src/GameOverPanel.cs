/*
 * Runs the end-of-run screen. Show does four things in order: it records this run's play time and
 * the floor reached, swaps the music to the game-over track, fills the gold summary and slides the
 * panel up. Once the panel has slid up, the player either gets an interstitial or, before the
 * upgrade tutorial is finished, loses both gold buttons. DoubleGold plays a reward video and
 * grants the video bonus only on a completed result. QuitGameplay slides the panel away, commits
 * bonus gold and ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverPanel : MonoBehaviour
{
    public RectTransform panel;

    public Text earnedExpText;
    public Text earnedGoldText;
    public Text earnedMoreGoldText;

    public Text totalMinText;

    public GameObject earnedMoreGoldButton;
    public GameObject noGoldButton;

    private void Restart() {
        GameManager.Instance.RestartGame();
    }

    /// <summary>
    /// Shows or hides the panel at once, with no slide; the summary is refreshed only when showing.
    /// </summary>
    public void SetEnabled(bool enable) {
        gameObject.SetActive(enable);
        Debug.Log("SetEnabled: " + enable);
        if (enable) {
            UpdateSummary();
        }
    }

    private void UpdateTotalPlayTime() {

        double playTimeSecs = GameplayManager.Instance.GetTotalPlayTime();
        MonetizationManager.Instance.IncreaseTotalPlayTime(playTimeSecs);
        AnalyticHelper.TrackTotalPlayTime(playTimeSecs);

        double totalMinPlayed = MonetizationManager.Instance.GetTotalMinAfterShowAd();
        totalMinText.text = totalMinPlayed.ToString();
    }
    public void Show() {

        UpdateTotalPlayTime();

        NewSavedGame saveGame = GameDataManager.Instance.GetNewSavedGame();
        int floorReach = saveGame.GetCurrentFloor();
        int floorUniverse = saveGame.currentUniverse;

        AnalyticHelper.TrackDieAtFloor(floorReach, floorUniverse);



        // The music fades out over one second, and the sequence below waits that same second
        // before setting the game-over track and fading it in, so the two fades do not overlap.
        MusicManager.Instance.FadeOut(1f);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() => {
            MusicManager.Instance.SetTrack(GameContants.BGMNames.BGM_GAME_OVER.Value);
            MusicManager.Instance.FadeIn(1f);
        }).SetDelay(1f).Play();

        UpdateSummary();
        this.gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true).OnComplete( () => {
            // Players who have not finished the upgrade tutorial get no interstitial, and both
            // gold buttons are hidden instead.
            if (GameDataManager.Instance.GetNewSavedGame().IsTutorialFinish(GameContants.Tutorial.UpgradeHero.Value)) {
                MonetizationManager.Instance.IncreasePlayCount();
                MonetizationManager.Instance.ShowInterstitial();

            } else {
                earnedMoreGoldButton.SetActive(false);
                noGoldButton.SetActive(false);
            }
        });
    }

    public void Hide() {
        // The panel is activated first so the slide down to -1600 stays visible even when the
        // panel was hidden; it is deactivated only when the tween completes.
        this.gameObject.SetActive(true);
        panel.DOAnchorPosY(-1600, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).OnComplete(() => {
            this.gameObject.SetActive(false);
        });
    }

    private void UpdateSummary() {

        long earnedGold = GameDataManager.Instance.GetNewSavedGame().GetEarnedGold();
        long bonusGold = GameDataManager.Instance.GetNewSavedGame().GetBonusGold();
        earnedGoldText.text = string.Format("{0}<color=#00FF00>(+{1})</color>", GameContants.NumberToString(earnedGold), GameContants.NumberToString(bonusGold));
        earnedMoreGoldText.text = GameContants.NumberToString(GameContants.GetFinalGoldBonusFromVideo(earnedGold));
    }

    public void DoubleGold() {
        MonetizationManager.Instance.ShowRewardVideo(delegate (string adState, string adTag) {
            if (adState.Equals("incentivized_result_complete")) {
                AddDoubleGold();
            }
        });
    }

    private void AddDoubleGold() {
        NewSavedGame saveGame = GameDataManager.Instance.GetNewSavedGame();
        // The bonus is computed from earned gold alone, the same figure UpdateSummary puts in
        // earnedMoreGoldText; the button is then hidden so the offer cannot be taken twice while
        // the panel is up.
        saveGame.ModifyBonusGold(GameContants.GetFinalGoldBonusFromVideo(saveGame.GetEarnedGold()));
        AnalyticHelper.TrackWatchGameOverVideo(saveGame.GetCurrentFloor(), saveGame.currentUniverse);

        UpdateSummary();
        earnedMoreGoldButton.SetActive(false);
    }

    public void QuitGameplay() {
        Hide();
        // Bonus gold is applied before the gameplay gold text is refreshed, so the refreshed text
        // can include it.
        GameDataManager.Instance.GetNewSavedGame().ApplyBonusGold();
        GameManager.Instance.GetCurrentScreen<GameplayScreen>().UpdateGoldText();
        MonetizationManager.Instance.HideAdmobBanner();
        GameManager.Instance.EndGame();

    }

}
