using UnityEngine;

/// <summary>
/// A content box that slides in and out. TODO(UI framework issue).
/// </summary>
public class ContentBoxAnimation : BasicUIAnimation
{
    public bool active = true;
    public float inValue;
    public float outValue;
}
