using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Sharing from the viewer: a mail composed through a mailto link, which the device's mail app
/// opens, and screenshots saved on the device. A mailto link cannot carry an attachment, so
/// attachScreenshot has no effect here; nothing is drawn in this player, so a screenshot is a
/// blank image of the screen's size.
/// </summary>
public static class EmailAndScreenshotFunctions
{
    private const string appLink = "http://go.vendor.example/anatomy-and-physiology-android";

    /// <summary>
    /// A mail whose body ends with the link line: the link text followed by the app's address.
    /// </summary>
    public static void ShowEmailComposerWithLink(string subject, string body, string link, string recipient, bool localize, bool attachScreenshot)
    {
        OpenComposer(Text(subject, localize), recipient, Text(body, localize) + "\n\n" + Text(link, localize) + " " + appLink);
    }

    public static void ShowEmailComposer(string subject, string recipient, string body, bool localize, bool attachScreenshot)
    {
        OpenComposer(Text(subject, localize), recipient, Text(body, localize));
    }

    /// <summary>
    /// Saves a binary greymap (PGM) named after the time under the app's data folder.
    /// </summary>
    public static void SaveScreenshotToDevice()
    {
        string path = Path.Combine(Application.persistentDataPath, "Screenshot " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss.fff") + ".pgm");
        using (FileStream file = File.Create(path))
        {
            byte[] header = System.Text.Encoding.ASCII.GetBytes("P5\n" + Screen.width + " " + Screen.height + "\n255\n");
            file.Write(header, 0, header.Length);
            file.Write(new byte[Screen.width * Screen.height], 0, Screen.width * Screen.height);
        }
    }

    private static string Text(string text, bool localize)
    {
        return localize ? Localizer.Get(text) : text;
    }

    private static void OpenComposer(string subject, string recipient, string body)
    {
        Application.OpenURL("mailto:" + recipient + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }
}
