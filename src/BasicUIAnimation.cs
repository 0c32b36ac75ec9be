using UnityEngine;

/// <summary>
/// A panel animated by the links under it. TODO(UI framework issue).
/// </summary>
public class BasicUIAnimation : UIAnimation
{
    public override bool isTwoPhase { get { return false; } }

    public override bool keepActive { get { return false; } }

    public override bool IsAnimationDoingNothing() { return true; }

    public override void SetAnimationCurve(AnimationClip clip, bool isIncoming, bool forceSinglePhase) { }

    protected void SetCurveForData(UIAnimationLink link, AnimationClip clip, bool isIncoming, bool forceSinglePhase)
    {
        link.SetCurve(clip, GetHierarchy(link.transform), isIncoming, isTwoPhase && !forceSinglePhase);
    }

    public void Animate(bool state)
    {
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(this, state);
    }
}
