/*
 * Keeps the first instance as a singleton that survives scene loads and exposes Android, iOS,
 * Unity game and Heyzap settings as public fields. Init is the only public entry that reaches a
 * private helper, and that helper reads just the Android banner id.
 */
using UnityEngine;

/// <summary>
/// Holds ad unit ids and keys set in the Inspector. Its methods only log an id or do nothing.
/// </summary>
public class Monetization_ : MonoBehaviour
{
    public string ANDROID_BANNER_UNIT_ID;
    public string ANDROID_INTERSTITIAL_UNIT_ID;
    public string IOS_BANNER_UNIT_ID;
    public string IOS_INTERSTITIAL_UNIT_ID;

    public bool UNITY_ADS_TESTING;
    public string ANDROID_UNITY_GAME_ID;
    public string IOS_UNITY_GAME_ID;

    public string HEYZAP_PUBLISHER_KEY;

    [HideInInspector]
    public static Monetization_ Instance;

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
        InitAdmobBanner();
    }

    private void InitHeyzap()
    {
    }

    private void InitAdmobBanner()
    {
        // Only the Android ids are read here; no method reads the iOS fields.
        string adUnitId = ANDROID_BANNER_UNIT_ID;
        Debug.Log("init banner: " + adUnitId);
    }

    public void InitAdmobInterstitial()
    {
        string adUnitId = ANDROID_INTERSTITIAL_UNIT_ID;
        Debug.Log("init interstitial: " + adUnitId);
    }

    /// <summary>
    /// Logs the same "init interstitial" text as InitAdmobInterstitial, so the two log lines look
    /// alike.
    /// </summary>
    private void LoadInterstitial()
    {
        string adUnitId = ANDROID_INTERSTITIAL_UNIT_ID;
        Debug.Log("init interstitial: " + adUnitId);
    }

    public void EnableBanner(bool enable)
    {
    }

    public void ShowRewardedVideo()
    {
    }

    public void ShowInterstitial()
    {
    }

    public void InitUnityAds()
    {
    }
}
