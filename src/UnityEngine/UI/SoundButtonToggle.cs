using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// Toggle that swaps the target graphic's colour: downColor when on, upColor when off. The
    /// change is always instant.
    /// </summary>
    public class SoundButtonToggle : ToggleBase
    {

        [SerializeField]
        protected Color upColor = Color.white;
        [SerializeField]
        protected Color downColor = Color.black;

        protected override void PlayEffect()
        {
            PlayEffect(true);
        }

        protected override void PlayEffect(bool forceInstant)
        {
            if (targetGraphic == null)
                return;

            targetGraphic.color = isOn ? downColor : upColor;
        }

        // Change the value of the toggle, and ensure that group logic is handled correctly.
        protected override void Set(bool value, bool sendCallback)
        {
            // The callback fires before the equality check, so it runs even when the value does
            // not change, and before m_IsOn is updated.
            if (sendCallback)
                onValueChanged.Invoke(value); // if we want the callback to fire AFTER the value was set, put this line after this if statement, and vice versa

            if (m_IsOn == value)
                return;

            m_IsOn = value;

            if (m_Group != null && IsActive())
            {
                // In a group that disallows switch-off, turning the last toggle off forces it back
                // on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }

            // Always play the effect when the value was set.
            PlayEffect();
        }
        // Switch the toggle on.
        protected override void InternalToggle()
        {
            // Clicking only turns the toggle on and never off, much like a radio button.
            if (!IsActive() || !IsInteractable())
                return;

            isOn = true;
        }
    }
}
