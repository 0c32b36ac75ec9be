using UnityEngine;
using UnityEngine.EventSystems;
using ExtensionMethods;
using UnityEngine.UI;

public class UIAnimationLinkFullscreen : UIAnimationLink
{
	[SerializeField]
	private bool relativeAnchors;

	private Rect baseSize;


	//animates the object in to fullscreen or back out to its base size
	public override void SetCurve(AnimationClip clip, string hierarchy, bool isAnimatingIn, bool twoPhaseAnimation)
	{
		//for reversing calculations, the first animation must run!
		if(isAnimatingIn)
		{
			baseSize = new Rect(((RectTransform)transform).anchoredPosition.x, ((RectTransform)transform).anchoredPosition.y, 
			                    ((RectTransform)transform).sizeDelta.x, ((RectTransform)transform).sizeDelta.y);
		}

		//default case centers on screen at full size
		clip.SetCurve(hierarchy, typeof(RectTransform), "m_AnchoredPosition.x", GetCurve(relativeAnchors ? 0: ScaleFactor.canvasSize.x/2f, baseSize.x, isAnimatingIn, twoPhaseAnimation));
		clip.SetCurve(hierarchy, typeof(RectTransform), "m_AnchoredPosition.y", GetCurve(relativeAnchors ? 0: -ScaleFactor.canvasSize.y/2f, baseSize.y, isAnimatingIn, twoPhaseAnimation));
		
		clip.SetCurve(hierarchy, typeof(RectTransform), "m_SizeDelta.x", GetCurve(relativeAnchors ? 0 : ScaleFactor.canvasSize.x, baseSize.width, isAnimatingIn, twoPhaseAnimation));
		clip.SetCurve(hierarchy, typeof(RectTransform), "m_SizeDelta.y", GetCurve(relativeAnchors ? 0 : ScaleFactor.canvasSize.y, baseSize.height, isAnimatingIn, twoPhaseAnimation));
	}
}
