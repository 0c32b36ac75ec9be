/*
 * Button base class that routes color-tint transitions through a subclass hook, so extra graphics
 * fade along with the target graphic. DoStateTransition picks the color for the state, scales it
 * by colorMultiplier and tints only when the object is active and the transition is ColorTint.
 * Other transition modes do nothing here. StartColorTween skips both the target and the alternate
 * fades when targetGraphic is null.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public abstract class ButtonAltAnim : Button
	{
		protected abstract void StartColorTweenAlt(Color targetColor, bool instant);

		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			Color targetColor;
			switch (state)
			{
				case SelectionState.Normal:
					targetColor = colors.normalColor;
					break;
				case SelectionState.Highlighted:
					targetColor = colors.highlightedColor;
					break;
				case SelectionState.Pressed:
					targetColor = colors.pressedColor;
					break;
				case SelectionState.Disabled:
					targetColor = colors.disabledColor;
					break;
				default:
					targetColor = Color.black;
					break;
			}

			if (gameObject.activeInHierarchy)
			{
				switch (transition)
				{
					case Transition.ColorTint:
						StartColorTween(targetColor * colors.colorMultiplier, instant);
						break;
				}
			}
		}

		protected void StartColorTween(Color targetColor, bool instant)
		{
			if(targetGraphic == null)
				return;

			targetGraphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);

			StartColorTweenAlt(targetColor, instant);
		}

		/// <summary>
		/// Snaps the target and alternate graphics back to white before the base clears the state.
		/// </summary>
		protected override void InstantClearState()
		{
			switch (transition)
			{
				case UnityEngine.UI.Selectable.Transition.ColorTint:
					StartColorTween(Color.white, true);
					break;
				default:
					break;
			}

			base.InstantClearState();
		}
	}
}
