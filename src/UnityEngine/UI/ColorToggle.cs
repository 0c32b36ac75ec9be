/*
 * Abstract toggle that adds serialized up and down colors, white and black by default, for
 * subclasses to use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class ColorToggle : ToggleBase
	{
		[SerializeField] protected Color upColor = Color.white;
		[SerializeField] protected Color downColor = Color.black;
	}
}
