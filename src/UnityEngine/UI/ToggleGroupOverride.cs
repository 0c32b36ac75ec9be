using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A toggle group for ToggleBase toggles, as the engine's ToggleGroup: the active toggles register
    /// themselves, turning one on turns the others off through SetToggle, and unless allowSwitchOff
    /// is set the last toggle on cannot be switched off (ToggleBase keeps it on).
    /// </summary>
    public class ToggleGroupOverride : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff = false;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected List<ToggleBase> m_Toggles = new List<ToggleBase>();

        public void RegisterToggle(ToggleBase toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

        public void UnregisterToggle(ToggleBase toggle) { m_Toggles.Remove(toggle); }

        public void NotifyToggleOn(ToggleBase toggle)
        {
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (m_Toggles[i] != toggle)
                {
                    SetToggle(i, false);
                }
            }
        }

        protected virtual void SetToggle(int i, bool state) { m_Toggles[i].isOn = state; }

        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }

        public IEnumerable<ToggleBase> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }

        /// <summary>
        /// Switch-off is allowed only while the toggles are turned off.
        /// </summary>
        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                SetToggle(i, false);
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
