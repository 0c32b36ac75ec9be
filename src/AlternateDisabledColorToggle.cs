/*
 * Tints the toggle's target graphic for each selection state, like a color-tint transition, except
 * that a disabled toggle that is on gets the serialized m_AltDisabledColor. PlayEffect runs the
 * base effect and then reapplies the tint, forcing Disabled when the component is active but not
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlternateDisabledColorToggle : ToggleOverride
{
  [SerializeField] protected Color m_AltDisabledColor = Color.white;

  protected override void DoStateTransition(SelectionState state, bool instant)
  {
    Color tintColor;
    switch (state)
    {
      case Selectable.SelectionState.Normal:
        tintColor = colors.normalColor;
        break;
      case Selectable.SelectionState.Highlighted:
        tintColor = colors.highlightedColor;
        break;
      case Selectable.SelectionState.Pressed:
        tintColor = colors.pressedColor;
        break;
      case Selectable.SelectionState.Disabled:
        // When the toggle is off, the usual disabledColor applies.
        tintColor = base.isOn ? m_AltDisabledColor : colors.disabledColor;
        break;
      default:
        tintColor = Color.black;
        break;
    }

    // When the object is inactive in the hierarchy, or has no target graphic, nothing is tinted.
    if (gameObject.activeInHierarchy)
    {
      if (targetGraphic == null) return;
      // The color is scaled by colorMultiplier, and an instant transition fades over zero seconds.
      targetGraphic.CrossFadeColor(tintColor * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
    }
  }

  protected override void PlayEffect(bool forceInstant)
  {
    base.PlayEffect(forceInstant);

    DoStateTransition((this.IsActive() && this.IsInteractable() == false) ? SelectionState.Disabled : currentSelectionState, forceInstant);
  }
}
