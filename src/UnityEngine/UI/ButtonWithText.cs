/*
 * Button that also fades a Text's color with its state transitions. The Text is looked up anew on
 * every tween.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class ButtonWithText : ButtonAltAnim
	{
		[SerializeField] protected bool useText = true;
		[SerializeField] protected bool useTextInChildren = true;

		/// <summary>
		/// With both flags set, this returns the first Text on this object or any descendant. With
		/// only useText, it checks this object only. With only useTextInChildren, it checks direct
		/// children, first match wins. With neither flag set, it returns null.
		/// </summary>
		protected Text GetText()
		{
			Text currText = null;

			if (useText && useTextInChildren)
			{
				currText = GetComponentInChildren<Text>();
			}
			else if (useText)
			{
				currText = GetComponent<Text>();
			}
			else if (useTextInChildren)
			{
				foreach (Transform child in transform)
				{
					currText = child.GetComponent<Text>();
					if (currText != null)
					{
						break;
					}
				}
			}

			return currText;
		}

		protected override void StartColorTweenAlt(Color targetColor, bool instant)
		{
			var currText = GetText();

			if (currText != null)
			{
				currText.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
			}
		}
	}
}
