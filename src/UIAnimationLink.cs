using UnityEngine;
using UnityEngine.EventSystems;
using System;
using ExtensionMethods;
using UnityEngine.UI;

public abstract class UIAnimationLink : UIBehaviour
{
	[System.Serializable]
	public class ValueData
	{
		public float value;
		public ValueType type;

		//make a float that represents the current value from the given value x and its type and the current width/height
		public float GetModifiedValue(float currWidth, float currHeight)
		{
			switch(type)
			{
			case ValueType.FromCanvasWidth:
				return ScaleFactor.canvasSize.x - value;
			case ValueType.FromCanvasHeight:
				return ScaleFactor.canvasSize.y - value;
			case ValueType.FromCanvasWidthReverse:
				return value - ScaleFactor.canvasSize.x;
			case ValueType.FromCanvasHeightReverse:
				return value - ScaleFactor.canvasSize.y;
			case ValueType.FromObjectWidthReverse:
				return value - currWidth;
			case ValueType.FromObjectHeightReverse:
				return value - currHeight;
			case ValueType.FromObjectWidth:
				return currWidth - value;
			case ValueType.FromObjectHeight:
				return currHeight - value;
			default:
				return value;
			}
		}
	}

	public enum ValueType
	{
		Basic,

		FromCanvasWidth,
		FromCanvasHeight,

		FromObjectWidthReverse,
		FromObjectHeightReverse,

		FromCanvasWidthReverse,
		FromCanvasHeightReverse,

		FromObjectWidth,
		FromObjectHeight
	}

	//fixed values regardless of the animator.
	public const float inTangent = 6f;
	public const float outTangent = 100f;

	public abstract void SetCurve(AnimationClip clip, string hierarchy, bool isAnimatingIn, bool twoPhaseAnimation);

	public virtual bool isActive						{ get { return gameObject.activeInHierarchy; } }

	//given the in/out values, the type of animation, and whether the hierarchy is animating in or out, return a Keyframe Curve
	protected AnimationCurve GetCurve(float currIn, float currOut, bool isAnimatingIn, bool twoPhaseAnimation)
	{
		Keyframe[] keyframes = new Keyframe[2];
		keyframes[0] = new Keyframe(twoPhaseAnimation ? isAnimatingIn ? 0.5f : 0f : 0f, isAnimatingIn ? currOut : currIn);
		keyframes[1] = new Keyframe(((twoPhaseAnimation ? (isAnimatingIn ? 1 : 0.5f) : 1f) * UIAnimator.duration), isAnimatingIn ? currIn : currOut);

		return new AnimationCurve(keyframes);
	}
}
