/*
 * Wraps Heyzap mediation for banner, interstitial and rewarded video ads behind a persistent
 * singleton. Init starts the SDK and prefetches a rewarded video. Every show method checks
 * GameDataManager's global enableAds flag; the banner and the listener-less interstitial also
 * check the save's own ads setting. That interstitial also needs floor 10 reached and a play count
 * that is a nonzero multiple of three. Callers feed the counters through IncreasePlayCount and
 * IncreaseTotalPlayTime, and both interstitial paths reset the play time when they show.
 */
using UnityEngine;
using Heyzap;

public class MonetizationManager : MonoBehaviour
{
    [HideInInspector]
    public static MonetizationManager Instance;

    private static readonly string HEY_ZAP_KEY = "YOUR_HEYZAP_PUBLISHER_KEY";
    private static int interstitialCount = 0;
    /// <summary>
    /// Divisor for playCount in CanShowInterstitial: with 3, the 3rd, 6th and 9th plays qualify.
    /// </summary>
    private static int MAX_INTERSTITIAL_COUNT = 3;

    private static int MAX_MIN_SHOW_AD = 6;
    /// <summary>
    /// Summed since the last interstitial; GetTotalMinAfterShowAd returns it as is, in whatever
    /// unit callers add.
    /// </summary>
    private double totalPlayTime = 0;

    private int playCount;

    private static HZBannerAd.AdDisplayListener bannerDisplayListener = null;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(transform.root.gameObject);
    }

    public void Init()
    {
        HeyzapAds.Start(HEY_ZAP_KEY, HeyzapAds.FLAG_NO_OPTIONS);
        HZIncentivizedAd.Fetch();
    }

    public void IncreasePlayCount()
    {
        playCount++;
    }

    public void IncreaseTotalPlayTime(double newPlayTime)
    {
        totalPlayTime += newPlayTime;
    }

    public void ShowTestSuite()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    #region Banner
    /// <summary>
    /// Shows a bottom banner only to get it loaded: once the listener reports "loaded", the banner
    /// is hidden and the listener is swapped for an empty one, so later loads stay visible.
    /// </summary>
    private void LoadAdmobBanner()
    {
        HZBannerShowOptions showOptions = new HZBannerShowOptions();
        showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;

        HZBannerAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            if (adState.Equals("loaded"))
            {
                // Ad was loaded
                HZBannerAd.Hide();
                this.RemoveAdmobBannerListener();
            }
        };

        HZBannerAd.SetDisplayListener(listener);
        HZBannerAd.ShowWithOptions(showOptions);
    }

    /// <summary>
    /// Setting a no-op delegate replaces the hiding listener set by LoadAdmobBanner.
    /// </summary>
    private void RemoveAdmobBannerListener()
    {
        HZBannerAd.AdDisplayListener listener = delegate (string adState, string adTag) {
        };

        HZBannerAd.SetDisplayListener(listener);

    }

    /// <summary>
    /// Returns silently when ads are off globally or for this save.
    /// </summary>
    public void ShowAdmobBanner()
    {
        if (!GameDataManager.Instance.enableAds ||
            !GameDataManager.Instance.GetNewSavedGame().IsAdsEnabled())
        {
            return;
        }

        HZBannerShowOptions showOptions = new HZBannerShowOptions();
        showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
        HZBannerAd.ShowWithOptions(showOptions);
    }

    public void HideAdmobBanner()
    {
        HZBannerAd.Hide();
    }
    #endregion


    public void IncreaseInterstitialCount()
    {
        interstitialCount++;
    }

    /// <summary>
    /// With floor 12 reached and playCount 6, an interstitial shows if one is available; with
    /// playCount 5 or floor 9 it does not.
    /// </summary>
    public void ShowInterstitial()
    {
        NewSavedGame newSaveGame = GameDataManager.Instance.GetNewSavedGame();
        if (!GameDataManager.Instance.enableAds ||
            !newSaveGame.IsAdsEnabled()
            || newSaveGame.GetMaxReachFloor() < 10)
        {
            return;
        }

        if (!CanShowInterstitial())
        {
            return;
        }

        HZInterstitialAd.Show();
        // Tracks the show with the highest floor reached, then clears the play-time counter.
        AnalyticHelper.TrackShowInterstitial(newSaveGame.maxReachedFloor);
        totalPlayTime = 0;
    }

    /// <summary>
    /// Skips the save's ads setting, the floor gate and the play-count rule; only the global flag
    /// stops it.
    /// </summary>
    public void ShowInterstitial(HZInterstitialAd.AdDisplayListener listener)
    {
        if (!GameDataManager.Instance.enableAds)
        {
            return;
        }
        HZInterstitialAd.SetDisplayListener(listener);
        HZInterstitialAd.Show();
        totalPlayTime = 0;
    }

    public double GetTotalMinAfterShowAd()
    {
        return totalPlayTime;
    }

    public bool CanShowInterstitial()
    {
        // Without this check, a play count of 0 would pass, since 0 % 3 is 0.
        if (playCount == 0)
        {
            return false;
        }

        bool canShowByPlayCount = playCount % MAX_INTERSTITIAL_COUNT == 0;
        return HZInterstitialAd.IsAvailable() && (
            canShowByPlayCount );
    }

    public bool IsInterstitialAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

    public bool IsRewardVideoAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    /// <summary>
    /// With ads off globally, the listener is told the video completed, so callers treat it as
    /// finished without an ad; if no video is available, nothing is shown.
    /// </summary>
    public void ShowRewardVideo(HZIncentivizedAd.AdDisplayListener listener)
    {
        if (!GameDataManager.Instance.enableAds)
        {
            listener("incentivized_result_complete", string.Empty);
            return;
        }

        HZIncentivizedAd.SetDisplayListener(listener);
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }
}
