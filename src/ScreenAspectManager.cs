/*
 * Raises screenSizeChanged from LateUpdate when the screen size changes, passing the previous
 * width, and offers split-screen queries that report plain full screen.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ScreenAspectManager : MonoBehaviourSingleton<ScreenAspectManager>
{
    [Serializable]
    public class ScreenSizeDidChangeEvent : UnityEvent<float> { }
    public ScreenSizeDidChangeEvent screenSizeChanged;
    [Serializable]
    public class SplitScreenToggledEvent : UnityEvent<bool> { }
    public SplitScreenToggledEvent splitScreenToggled;

    float lastWidth, lastHeight;

    protected override void Awake()
    {
        base.Awake();
        lastWidth = -1;
    }

    /// <summary>
    /// On phones only a height change triggers; elsewhere a width or height change does. lastWidth
    /// starts at -1, so the first frame fires with -1.
    /// </summary>
    void LateUpdate()
    {
        // desktop can sometimes send events if device on is upside-down rather than rotated from landscape in certain aspect ratios. 
        if ((!DeviceManager.isPhoneVersion && Screen.width != lastWidth) || Screen.height != lastHeight)
        {
            screenSizeChanged.Invoke(lastWidth);
            lastWidth = Screen.width;
            lastHeight = Screen.height;
        }
    }

    /// <summary>
    /// Returns false for any width given.
    /// </summary>
    public static bool IsSplitScreenMode(float width = -1)
    {
        return false;
    }

    public static bool IsSplitScreenThird(float width = -1)
    {
        return false;
    }

    public static bool IsFullScreen()
    {
        return true;
    }

    public static bool IsToFromThird(float lastWidth, out bool toThird)
    {
        toThird = false;
        return false;
    }
}
