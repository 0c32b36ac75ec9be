/*
 * Toggle whose on or off state is shown by fading one Graphic's alpha to 1 or 0. ToggleBase calls
 * PlayEffect on value, group and enable changes.
 */
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Toggle Override", 35)]
    [RequireComponent(typeof(RectTransform))]
    public class ToggleOverride : ToggleBase
    {
        public Graphic graphic;
        public Toggle.ToggleTransition toggleTransition = Toggle.ToggleTransition.Fade;

        protected ToggleOverride()
        { }
        
        protected override void PlayEffect()
        {
            // Transition None makes value changes snap instantly, while any other transition fades
            // over fadeTime.
            PlayEffect(toggleTransition == Toggle.ToggleTransition.None );
        }

        protected override void PlayEffect(bool forceInstant)
        {
            if (graphic == null)
                return;

            const float fadeTime = 0.1f;

            // The final argument ignores Time.timeScale, so the fade still runs while time is
            // scaled to zero.
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, forceInstant ? 0f : fadeTime, true);
        }
    }
}
