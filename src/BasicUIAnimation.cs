using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel the UIAnimator moves in and out through the links listed in attributes: each active
/// link writes its curve into the animator's clip, over the whole clip, or over the first half
/// going out and the second half coming in when the panel is two-phase. A panel with no active
/// link has nothing to animate, so its transition completes at once.
/// </summary>
public class BasicUIAnimation : UIAnimation
{
    [SerializeField] protected List<UIAnimationLink> attributes = new List<UIAnimationLink>();
    [SerializeField] protected bool m_IsTwoPhase;
    [SerializeField] protected bool m_KeepActive;

    public override bool isTwoPhase { get { return m_IsTwoPhase; } }

    public override bool keepActive { get { return m_KeepActive; } }

    public override bool IsAnimationDoingNothing()
    {
        return !attributes.Exists(link => link != null && link.isActive);
    }

    public override void SetAnimationCurve(AnimationClip clip, bool isIncoming, bool forceSinglePhase)
    {
        foreach (UIAnimationLink link in attributes)
        {
            if (link != null && link.isActive)
            {
                SetCurveForData(link, clip, isIncoming, forceSinglePhase);
            }
        }
    }

    protected void SetCurveForData(UIAnimationLink link, AnimationClip clip, bool isIncoming, bool forceSinglePhase)
    {
        link.SetCurve(clip, GetHierarchy(link.transform), isIncoming, isTwoPhase && !forceSinglePhase);
    }

    /// <summary>
    /// Moves the panel in or out once the transition that plays has finished (a new one would cut
    /// it short).
    /// </summary>
    public void Animate(bool state)
    {
        MonoBehaviourSingleton<UIAnimator>.instance.StartCoroutine(AnimateWhenFree(state));
    }

    private IEnumerator AnimateWhenFree(bool state)
    {
        while (MonoBehaviourSingleton<UIAnimator>.instance.isAnimating)
        {
            yield return null;
        }
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(this, state);
    }
}
