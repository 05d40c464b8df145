/*
 * Calls static methods on an Android Java helper class to show a banner, show an interstitial and
 * exit the game. Each call builds a new AndroidJavaClass. Any exception from building it or making
 * the call is logged as a warning and dropped, so callers get no failure signal.
 */
using UnityEngine;

public class NativeClass
{
    private static string JAVA_CLASS = "com.yzxx.jni.JNIHelper";
    /// <summary>
    /// Maps a banner location to the string passed to showBanner; any value without a case is sent
    /// as "default".
    /// </summary>
    private static string getLocaltionName(BannerLocation location)
    {
        switch (location)
        {
            case BannerLocation.MainBanner:
                return "Main";
            case BannerLocation.SelectCharacter:
                return "SelectCharacter";
            case BannerLocation.SelectMap:
                return "SelectMap";
            default:
                return "default";
        }
    }

    public static void ShowAd(BannerLocation location)
    {
        try
        {
            new AndroidJavaClass(JAVA_CLASS).CallStatic("showBanner", getLocaltionName(location));
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    /// <summary>
    /// Calls the Java method showInterstitial.
    /// </summary>
    public static void ShowVideo()
    {
        try
        {
            new AndroidJavaClass(JAVA_CLASS).CallStatic("showInterstitial");
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    public static void GameExit()
    {
        try
        {
            new AndroidJavaClass(JAVA_CLASS).CallStatic("gameExit");
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }
}
