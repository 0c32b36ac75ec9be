// Stand-in for the Unity engine: Selectable (interactable, colour-tint transitions applied at once to
// the target graphic), Button, Toggle, InputField (edited by the host) and Scrollbar.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Each selectable works out one state from its interactable flag, the canvas groups above it
    /// and the pointer flag the host sets, and tints its target graphic with the matching colour
    /// from its ColorBlock. Button, Toggle, InputField and Scrollbar raise their events from
    /// clicks, submits, host calls or property setters.
    /// </summary>
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;
        [SerializeField] private float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color(1f, 1f, 1f, 1f),
                    m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f
                };
            }
        }

        public bool Equals(ColorBlock o)
        {
            return normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor
                && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
        }

        public override bool Equals(object obj) { return obj is ColorBlock b && Equals(b); }

        public override int GetHashCode() { return m_NormalColor.GetHashCode() ^ m_FadeDuration.GetHashCode(); }
    }

    [ExecuteInEditMode]
    [AddComponentMenu("UI/Selectable", 70)]
    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// ColorTint is the only transition, and there is no Selected state. Unity also has None,
        /// SpriteSwap and Animation transitions and a Selected state.
        /// </summary>
        public enum Transition { ColorTint }

        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        [NonSerialized] private bool m_PointerDown, m_PointerInside;

        protected Selectable() { }

        public Transition transition
        {
            get { return m_Transition; }
            set { if (m_Transition != value) { m_Transition = value; OnSetProperty(); } }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { if (!m_Colors.Equals(value)) { m_Colors = value; OnSetProperty(); } }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { if (!ReferenceEquals(m_TargetGraphic, value)) { m_TargetGraphic = value; OnSetProperty(); } }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { if (m_Interactable != value) { m_Interactable = value; OnSetProperty(); } }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_PointerDown) return SelectionState.Pressed;
                return m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        // Interactable, and no enabled canvas group above forbids interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // This checks every ancestor's canvas group. Unity stops the walk at a group with
            // ignoreParentGroups set, which this stub does not read.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_PointerDown = m_PointerInside = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            InstantClearState();
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties() { OnSetProperty(); }

        private void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

        protected virtual void InstantClearState()
        {
            m_PointerDown = m_PointerInside = false;
            if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || m_Transition != Transition.ColorTint) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            StartColorTween(tint * m_Colors.colorMultiplier, instant);
        }

        private void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        // The host's pointer going down on (and up from) this object, as a click does.
        internal void HostPointer(bool down)
        {
            if (!IsActive()) return;
            m_PointerDown = down && IsInteractable();
            m_PointerInside = false;
            DoStateTransition(currentSelectionState, true);
        }
    }

    [AddComponentMenu("UI/Button", 30)]
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    [AddComponentMenu("UI/Toggle", 31)]
    [RequireComponent(typeof(RectTransform))]
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        /// <summary>
        /// There is no ToggleGroup member, so turning this toggle on never turns other toggles off,
        /// as a group can in Unity.
        /// </summary>
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        protected Toggle() { }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        // The check graphic fades in when on and out when off.
        private void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            PlayEffect(true);
        }

        protected override void Start() { PlayEffect(true); }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    // Typing happens through the host: it focuses the field, sets the text and ends the edit.
    [AddComponentMenu("UI/Input Field", 31)]
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [NonSerialized] private bool m_Focused;

        protected InputField() { }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_Focused; } }

        // Setting the text updates the label and raises onValueChanged, as in Unity.
        public string text
        {
            get { return m_Text; }
            set
            {
                // Any string is stored as given. There is no character limit, content type or
                // validation as in Unity's InputField.
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
        }

        // Losing focus ends the edit: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }

    [AddComponentMenu("UI/Scrollbar", 34)]
    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>
        /// The handle is never dragged and the track never clicked here, so the value changes only
        /// through this setter. There is no numberOfSteps rounding as in Unity.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                UpdateVisuals();
                m_OnValueChanged.Invoke(value);
            }
        }

        public float size
        {
            get { return m_Size; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Size == value) return;
                m_Size = value;
                UpdateVisuals();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateVisuals();
        }

        // The handle covers size of the track, at value along the free space.
        private void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            int axis = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
            bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            float start = m_Value * (1 - m_Size);
            if (reverse) start = 1 - start - m_Size;
            Vector2 min = m_HandleRect.anchorMin, max = m_HandleRect.anchorMax;
            min[axis] = start;
            max[axis] = start + m_Size;
            m_HandleRect.anchorMin = min;
            m_HandleRect.anchorMax = max;
        }
    }
}
