/*
 * Settings panel with music and sound toggles, rate, share, about, contact and restart links, and
 * cloud save and load. It registers itself as the GooglePlayGameManager load and save listener
 * each time it is shown, and it shows the status callbacks as small overlay panels. The wait
 * panels appear while an operation runs. The finish-save and error panels hide themselves after a
 * delay, while the finish-load panel stays up until the next Show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour, GooglePlayGameManager.LoadSaveGameListener {
    public RectTransform panel;
    public GameObject    waitSavePanel;
    public GameObject    waitLoadPanel;
    public GameObject    errorPanel;
    public GameObject    finishSavePanel;
    public GameObject    finishLoadPanel;
    public Text          bgmText;
    public Image         musicImage;
    public Sprite        musicOnSprite;
    public Sprite        musicOffSprite;
    public Text          soundText;
    public Image         soundImage;
    public Sprite        soundOnSprite;
    public Sprite        soundOffSprite;

    public void Show() {
        // Clears every status overlay left from an earlier save or load, since the finish-load
        // panel never hides itself.
        waitSavePanel.gameObject.SetActive(false);
        waitLoadPanel.gameObject.SetActive(false);
        errorPanel.gameObject.SetActive(false);
        finishSavePanel.gameObject.SetActive(false);
        finishLoadPanel.gameObject.SetActive(false);
        // The listener is registered on each Show, so cloud callbacks reach this panel's overlays.
        GooglePlayGameManager.Instance.SetLoadSaveGameListener(this);
        SoundManager.Instance.PlayOpenWindowSound();
        UpdateBgm();
        UpdateSound();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(-40, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide() {
        panel.DOAnchorPosY(-1400, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
    }

    private void UpdateBgm() {
        var volume = MusicManager.Instance.IsVolumeOn();
        // The label and icon are read back from the manager rather than kept here, so they always
        // match its actual state.
        bgmText.text        = string.Format("Music\n{0}", volume ? "On" : "Off");
        musicImage.sprite = volume ? musicOnSprite : musicOffSprite;
    }

    private void UpdateSound() {
        var volume = SoundManager.Instance.IsVolumeOn();
        soundText.text      = string.Format("Sound FX\n{0}", volume ? "On" : "Off");
        soundImage.sprite = volume ? soundOnSprite : soundOffSprite;
    }

    public void ClickBgm() {
        // Toggles first and then redraws, so the label shows the new state.
        MusicManager.Instance.SwitchVolume();
        UpdateBgm();
    }

    public void ClickSound() {
        SoundManager.Instance.SwitchVolume();
        UpdateSound();
    }

    public void ClickRate() {
        GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowRatePanel();
        AnalyticHelper.TrackClickRateFromSetting();
    }

    public void ClickShare() {
        MobileHelper.ShareGame();
        AnalyticHelper.TrackClickShareFromSetting();
    }

    public void ClickAbout() {
        GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowCreditPanel();
    }

    public void ClickContact() {
        MobileHelper.SendEmail();
    }

    public void RestartGame() {
        GameManager.Instance.StartPartyLoadingScreen();
    }

    public void CloudSave() {
        GooglePlayGameManager.Instance.SaveToCloud();
    }

    public void ShowCloudSave() {
        GooglePlayGameManager.Instance.ShowCloudSave();
    }

    public void OnWaitedSave() {
        waitSavePanel.gameObject.SetActive(true);
    }

    public void OnWaitedLoad() {
        waitLoadPanel.gameObject.SetActive(true);
    }

    public void OnFinishedSave() {
        Debug.Log("finish save");
        waitSavePanel.gameObject.SetActive(false);
        finishSavePanel.gameObject.SetActive(true);
        // Hides the finish-save panel after a 0.5 second delay set on the DOTween sequence.
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() => { finishSavePanel.gameObject.SetActive(false); });
        sequence.SetDelay(0.5f);
        sequence.Play();
    }

    public void OnFinishedLoad() {
        waitLoadPanel.gameObject.SetActive(false);
        finishLoadPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Either operation can fail, so both wait panels are hidden before the error panel is shown
    /// for one second.
    /// </summary>
    public void OnFailure() {
        waitSavePanel.gameObject.SetActive(false);
        waitLoadPanel.gameObject.SetActive(false);
        errorPanel.gameObject.SetActive(true);
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() => { errorPanel.gameObject.SetActive(false); });
        sequence.SetDelay(1);
        sequence.Play();
    }
}
