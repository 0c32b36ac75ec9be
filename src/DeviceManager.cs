using UnityEngine;

/// <summary>
/// Tells phones from tablets by the physical size of the screen.
/// </summary>
public static class DeviceManager
{
    /// <summary>
    /// Screens smaller than this diagonal, in inches, get the phone layout.
    /// </summary>
    private const float phoneMaxInches = 7f;

    /// <summary>
    /// The screen's diagonal in inches, from its size in pixels and its dpi.
    /// </summary>
    public static float screenSize
    {
        get { return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Mathf.Max(Screen.dpi, 1f); }
    }

    public static bool isPhoneVersion
    {
        get { return screenSize < phoneMaxInches; }
    }
}
