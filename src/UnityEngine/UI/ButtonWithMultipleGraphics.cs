/*
 * Fades every graphic in altGraphics to the same color over the same duration as the button's
 * target graphic.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class ButtonWithMultipleGraphics : ButtonAltAnim
	{
		[SerializeField] protected Graphic[] altGraphics;

		protected override void StartColorTweenAlt(Color targetColor, bool instant)
		{
			foreach (var graphic in altGraphics)
			{
				graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
			}
		}
	}
}
