using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Sharing from the viewer: a mail composed through a mailto link, which the device's mail app
/// opens, and screenshots taken by the engine's capture. A mailto link cannot carry a file, so a
/// mail with the screenshot goes to the mail app as a send intent with the file attached, once the
/// capture has been written.
/// </summary>
public static class EmailAndScreenshotFunctions
{
    private const string appLink = "http://go.vendor.example/anatomy-and-physiology-android";
    private const string sharedScreenshot = "Shared view.png";

    /// <summary>
    /// A mail whose body ends with the link line: the link text followed by the app's address.
    /// </summary>
    public static void ShowEmailComposerWithLink(string subject, string body, string link, string recipient, bool localize, bool attachScreenshot)
    {
        OpenComposer(Text(subject, localize), recipient, Text(body, localize) + "\n\n" + Text(link, localize) + " " + appLink, attachScreenshot);
    }

    public static void ShowEmailComposer(string subject, string recipient, string body, bool localize, bool attachScreenshot)
    {
        OpenComposer(Text(subject, localize), recipient, Text(body, localize), attachScreenshot);
    }

    /// <summary>
    /// Saves a PNG named after the time under the app's data folder.
    /// </summary>
    public static void SaveScreenshotToDevice()
    {
        Application.CaptureScreenshot("Screenshot " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss.fff") + ".png");
    }

    private static string Text(string text, bool localize)
    {
        return localize ? Localizer.Get(text) : text;
    }

    private static void OpenComposer(string subject, string recipient, string body, bool attachScreenshot)
    {
        if (attachScreenshot)
        {
            MonoBehaviourSingleton<AssetViewerManager>.instance.StartCoroutine(SendWithScreenshot(subject, recipient, body));
            return;
        }
        Application.OpenURL("mailto:" + recipient + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }

    private static IEnumerator SendWithScreenshot(string subject, string recipient, string body)
    {
        string path = Path.Combine(Application.persistentDataPath, sharedScreenshot);
        File.Delete(path);
        Application.CaptureScreenshot(sharedScreenshot);
        while (!File.Exists(path))
        {
            yield return null;
        }

        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND");
        intent.Call<AndroidJavaObject>("setType", "message/rfc822");
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EMAIL", new[] { recipient });
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", body);
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + path));
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("startActivity", intent);
    }
}
