/*
 * Shows a message in a banner that slides left by its own laid-out width, holds, then slides back.
 * The curve is rebuilt on every call. The returned coroutine can be yielded on and ends when the
 * animation stops.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(RectTransform))]
public class BannerMessageAnimator : MonoBehaviourSingleton<BannerMessageAnimator> {
    [SerializeField]
    private float animationTime;
    [SerializeField]
    private float waitTime;

    private Animation anim;
    private Text textBox;

    protected override void Awake()
    {
        base.Awake();

        anim = GetComponent<Animation>();
        textBox = GetComponentInChildren<Text>();
    }

    public Coroutine AnimateWithMessage(string message)
    {
        return StartCoroutine(Animate(message));
    }

    private IEnumerator Animate(string message)
    {
        textBox.text = message;
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        // Waiting until the end of the frame lets the rebuild apply, so rect.width matches the new
        // text.
        yield return new WaitForEndOfFrame();

        if(anim.isPlaying) anim.Stop();

        anim.clip.ClearCurves();
        // With animationTime 0.5 and waitTime 2, the keys sit at 0, 0.5, 2.5 and 3 seconds. The
        // infinite tangents hold x at -width between 0.5 and 2.5.
        anim.clip.SetCurve("", typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(
            new Keyframe(0, 0, UIAnimationLink.inTangent, UIAnimationLink.outTangent),
            new Keyframe(animationTime, -(transform as RectTransform).rect.width, UIAnimationLink.inTangent, Mathf.Infinity),
            new Keyframe(animationTime + waitTime, -(transform as RectTransform).rect.width, Mathf.Infinity, UIAnimationLink.outTangent),
            new Keyframe(animationTime * 2f + waitTime, 0, UIAnimationLink.inTangent, UIAnimationLink.outTangent)
        ));
        anim.Play();

        while(anim.isPlaying) yield return null;
    }
}
