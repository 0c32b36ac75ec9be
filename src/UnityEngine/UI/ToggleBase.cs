using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// A standard toggle that has an on / off state.
    /// </summary>
    public abstract class ToggleBase : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        /// <summary>
        /// Keeps values saved under the old field name.
        /// </summary>
        [SerializeField]
        [Tooltip("Is the toggle currently on or off?")]
        [FormerlySerializedAs("m_IsActive")]
        protected bool m_IsOn;

        [SerializeField]
        protected ToggleGroupOverride m_Group;

        /// <summary>
        /// The forceInstant overload lets enable, start and group changes snap the visuals to the
        /// state without a fade.
        /// </summary>
        protected abstract void PlayEffect();
        protected abstract void PlayEffect(bool forceInstant);

        /// <summary>
        /// Listeners receive the resulting value, not the requested one.
        /// </summary>
        public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();

        protected ToggleBase()
        {}

        /// <summary>
        /// Is the toggle currently on or off?
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        /// <summary>
        /// Group the toggle belongs to.
        /// </summary>
        public ToggleGroupOverride group
        {
            get { return m_Group; }
            set
            {
                SetToggleGroup(value, true);
                PlayEffect(true);
            }
        }

        public void LayoutComplete()
        {}

        public void GraphicUpdateComplete()
        {}

        public void Rebuild(CanvasUpdate executing)
        { }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            // Passing false unregisters from m_Group but keeps the reference, so OnEnable can
            // register again.
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        /// <summary>
        /// Order matters. The toggle leaves the current group first, then registers only while
        /// active, and reports itself as on only to a group that differs from the previous one.
        /// </summary>
        protected void SetToggleGroup(ToggleGroupOverride newGroup, bool setMemberValue)
        {
            ToggleGroupOverride oldGroup = m_Group;

            // Sometimes IsActive returns false in OnDisable so don't check for it.
            // Rather remove the toggle too often than too little.
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
			}

            // At runtime the group variable should be set but not when calling this method from OnEnable or OnDisable.
            // That's why we use the setMemberValue parameter.
            if (setMemberValue)
                m_Group = newGroup;

            // Only register to the new group if this Toggle is active.
            if (m_Group != null && IsActive())
            {
                m_Group.RegisterToggle(this);
			}

            // If we are in a new group, and this toggle is on, notify group.
            if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
            {
                m_Group.NotifyToggleOn(this);
			}
        }

        /// <summary>
        /// Changes the state and effect without invoking onValueChanged.
        /// </summary>
        public void SetNoCallback(bool value)
        {
            Set(value, false);
        }

        protected void Set(bool value)
        {
            Set(value, true);
        }

        /// <summary>
        /// An unchanged value returns early, so it sends no effect and no callback. In an active
        /// group, switching off is reverted to on when no other toggle is on and allowSwitchOff is
        /// false.
        /// </summary>
        protected virtual void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;

            // if we are in a group and set to true, do group logic
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
				}
            }

            PlayEffect();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
			}
        }

        protected override void Start()
        {
            PlayEffect(true);
        }

        /// <summary>
        /// Does the actual toggling of the value.
        /// </summary>
        protected virtual void InternalToggle()
        {
            // Clicks and submits are ignored while the toggle is inactive or not interactable.
            if (!IsActive() || !IsInteractable())
                return;

            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only the left button toggles.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        Transform ICanvasElement.transform { get { return transform; } }
        bool ICanvasElement.IsDestroyed()
        {
            return IsDestroyed();
        }
    }
}
