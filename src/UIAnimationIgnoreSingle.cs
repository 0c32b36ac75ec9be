/*
 * Extends the base animation with extra links treated as branches, leaving out the one whose index
 * equals branch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
	
public class UIAnimationIgnoreSingle : BasicUIAnimation
{

	[SerializeField]
	protected List<UIAnimationLink> branchAttributes;

	public int branch { get; set; }

	public override bool IsAnimationDoingNothing()
	{
		// A branch of -1 matches no index, so every link is used; values below -1 skip the list
		// entirely. branch defaults to 0, leaving out the first entry.
		if(branch >= -1)
		{
			for(int i = 0; i < branchAttributes.Count; ++i)
			{
				if(i == branch)
				{
					continue;
				}

				if(branchAttributes[i].gameObject.activeInHierarchy)
				{
					return false;
				}
			}
		}

		return base.IsAnimationDoingNothing();
	}

	public override void SetAnimationCurve (AnimationClip clip, bool isIncoming, bool forceSinglePhase)
	{
		if(branch >= -1)
		{
			for(int i = 0; i < branchAttributes.Count; ++i)
			{
				if(i == branch)
				{
					continue;
				}

				SetCurveForData(branchAttributes[i], clip, isIncoming, forceSinglePhase);
			}
		}

		base.SetAnimationCurve (clip, isIncoming, forceSinglePhase);
	}

}
