using UnityEngine;

/// <summary>
/// A content box that slides vertically: coming in its anchored y goes from outValue to inValue
/// (and back going out), together with the links of its panel. While not active the box stays
/// where it was parked and nothing of it animates.
/// </summary>
public class ContentBoxAnimation : BasicUIAnimation
{
    public bool active = true;
    public float inValue;
    public float outValue;

    public override bool IsAnimationDoingNothing()
    {
        return !active;
    }

    public override void SetAnimationCurve(AnimationClip clip, bool isIncoming, bool forceSinglePhase)
    {
        if (!active)
        {
            return;
        }

        // The same timing as the links: the out half first and the in half second when two-phase.
        bool twoPhase = isTwoPhase && !forceSinglePhase;
        clip.SetCurve(GetHierarchy(transform), typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(
            new Keyframe(twoPhase && isIncoming ? 0.5f : 0f, isIncoming ? outValue : inValue),
            new Keyframe(twoPhase && !isIncoming ? 0.5f : 1f, isIncoming ? inValue : outValue)));

        base.SetAnimationCurve(clip, isIncoming, forceSinglePhase);
    }
}
