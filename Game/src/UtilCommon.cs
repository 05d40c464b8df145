/*
 * Adds to Tools a blocking read through Unity's WWW, a platform folder name and a digits-only
 * check; the methods share no state.
 */
using UnityEngine;
using System;
using System.Threading;

/// <summary>
/// Util的基类，文件和路径工具都在Tools里，这里只补充Tools没有的
/// </summary>
public class UtilCommon : Tools
{
    /// <summary>
    /// 同步读取文件，通过WWW阻塞等待读完
    /// Gives "" when the read fails.
    /// </summary>
    public static string ReadAllTextFromWWW(string url)
    {
        try
        {
            WWW www = new WWW(url);
            // Polls every millisecond, so the caller waits here until the request ends.
            while (!www.isDone)
            {
                Thread.Sleep(1);
            }
            // A failed read is the caller's to report, so it only warns here.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(string.Format("read www fail {0} {1}", url, www.error));
                return "";
            }
            // A null text also comes back as "", so callers need only test for empty.
            return www.text ?? "";
        }
        catch (Exception e)
        {
            // Exceptions, such as one from the WWW constructor, are logged as errors rather than
            // warnings.
            Debug.LogError(string.Format("read www fail {0} {1}", url, e.ToString()));
            return "";
        }
    }

    /// <summary>
    /// 平台名，用作版本更新地址里的文件夹名
    /// </summary>
    public static string GetPlatformName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            // The macOS editor gets the iOS folder name, not a Mac one.
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            default:
                // Other platforms use the enum name, e.g. RuntimePlatform.LinuxPlayer gives
                // "LinuxPlayer".
                return Application.platform.ToString();
        }
    }

    /// <summary>
    /// 是否全是数字，如版本号的一段 "12"
    /// </summary>
    public static bool IsNumber(string str)
    {
        if (string.IsNullOrEmpty(str))
            return false;
        for (int i = 0; i < str.Length; i++)
        {
            // Only ASCII 0 to 9 count, so "1.2", "-3" and full-width digits give false.
            if (str[i] < '0' || str[i] > '9')
                return false;
        }
        return true;
    }
}
