/*
 * Static helpers that open the store page for rating, open the mail app with a fixed address, and
 * share a fixed text through an Android send intent. The share path calls Android Java classes
 * directly, so it works only on an Android device.
 */
using UnityEngine;

public class MobileHelper
{
    private static readonly string SHARE_STRING = "Download DUNIDLE from PlayStore now!!\nhttps://play.google.com/store/apps/details?id=obvenia.pixel.idle.dungeon.dunidle";

    public static void ShareGame()
    {
        ShareAndroid();
    }

    public static void RateGame()
    {
        RateAndroid();
    }

    private static void RateAndroid()
    {
        Application.OpenURL("market://details?id=obvenia.pixel.idle.dungeon.dunidle");
    }

    /// <summary>
    /// Builds an ACTION_SEND intent with plain-text type and the share string as EXTRA_TEXT, then
    /// starts it from Unity's current activity; the intent setters return the intent, hence the
    /// Call&lt;AndroidJavaObject&gt; form.
    /// </summary>
    private static void ShareAndroid()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), SHARE_STRING);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public static void SendEmail()
    {
        string email = "contact@dunidle-support.example";
        Application.OpenURL("mailto:" + email);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
