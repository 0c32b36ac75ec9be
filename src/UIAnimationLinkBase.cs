using UnityEngine;
using UnityEngine.EventSystems;
using ExtensionMethods;
using UnityEngine.UI;

public class UIAnimationLinkBase : UIAnimationLink
{
	[SerializeField] //the type of component we're looking to change the attribute of
	protected string targetComponentName;

	[SerializeField] //the raw string of the attribute (i.e. m_AnchoredPosition.x)
	protected string attribute;

	//size wise, the attributes of the links need to refresh their layout groups while their animator is animating!
	public bool refreshLayoutOnUpdate = false;

	[SerializeField] //these can receive modifications
	protected ValueData inValue;
	[SerializeField]
	protected ValueData outValue;

	/// <summary>
	/// The edge-relative value is computed from the rect at the moment of reading, so it follows
	/// the current layout.
	/// </summary>
	public virtual float currOut				{ 
		get											{ return outValue.GetModifiedValue(((RectTransform)transform).rect.width, ((RectTransform)transform).rect.height); }
		set											{ outValue.value = value; }
	}

	public virtual float currIn				{ 
		get											{ return inValue.GetModifiedValue(((RectTransform)transform).rect.width, ((RectTransform)transform).rect.height); }
		set											{ inValue.value = value; }
	}

	
	//override the SetCurve from the base because we want to ensure that the correct data type gets set to the attribute
	public override void SetCurve(AnimationClip clip, string hierarchy, bool isAnimatingIn, bool twoPhaseAnimation)
	{
		// targetComponentName must name a component on this object; the curve is bound to that
		// component's type and the raw attribute path.
		clip.SetCurve(hierarchy, gameObject.GetComponent(targetComponentName).GetType(), attribute, GetCurve(currIn, currOut, isAnimatingIn, twoPhaseAnimation));
	}

	private void Update()
	{
		//if the parent animator is animating and this data is intended to refresh its layout while doing so (so its animation is fluid)
		if(refreshLayoutOnUpdate && MonoBehaviourSingleton<UIAnimator>.instance.isAnimating)
		{
			LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
		}
	}
}
