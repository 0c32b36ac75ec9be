using UnityEngine;

/// <summary>
/// Email and screenshot tools. TODO(asset viewer issue).
/// </summary>
public static class EmailAndScreenshotFunctions
{
    public static void ShowEmailComposerWithLink(string subject, string body, string link, string recipient, bool localize, bool attachScreenshot) { }

    public static void ShowEmailComposer(string subject, string recipient, string body, bool localize, bool attachScreenshot) { }

    public static void SaveScreenshotToDevice() { }
}
