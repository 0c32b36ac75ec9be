/*
 * With reverse set, in and out swap, so GetCurve builds the inherited curve backwards; the
 * inherited setters still write the unswapped fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ExtensionMethods;
using UnityEngine.UI;

public class UIAnimationLinkReversible : UIAnimationLinkBase
{
	public bool reverse							{ get; set; }

	public override float currIn				{ 
		get										{ return reverse ? base.currOut : base.currIn; }
	}
	public override float currOut				{
		get										{ return reverse ? base.currIn : base.currOut; }
	}


}
