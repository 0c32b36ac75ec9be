// Stand-in for the Unity engine: ScrollRect. The host drags its content; each LateUpdate it keeps the
// content inside the view (unless Unrestricted), syncs its scrollbars and raises onValueChanged when
// the content or view moved or resized. There is no inertia: velocity is a plain settable value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the content's bounds in the view's space up to date and converts them to and from the
    /// 0 to 1 normalized positions that the scrollbars and onValueChanged use. Drags, scrollbar
    /// listeners and the canvas post-layout rebuild all feed the same bounds, and LateUpdate pulls
    /// the content back inside the view. Unlike Unity's ScrollRect, it has no scroll-wheel handling
    /// and no Clamped mode.
    /// </summary>
    [AddComponentMenu("UI/Scroll Rect", 37)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, ICanvasElement, ILayoutElement, ILayoutGroup
    {
        /// <summary>
        /// Elastic here keeps the content from passing the view's edge during a drag and snaps it
        /// straight back in LateUpdate, with no spring, much like Unity's Clamped. Unity's Elastic
        /// lets the content overshoot with a rubber-band pull and eases it back over the elasticity
        /// time.
        /// </summary>
        public enum MovementType { Unrestricted, Elastic }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        protected Bounds m_ContentBounds;
        private Bounds m_ViewBounds;
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Bounds m_PrevContentBounds, m_PrevViewBounds;
        private Vector2 m_PrevPosition = Vector2.zero;
        [NonSerialized] private RectTransform m_Rect;
        private DrivenRectTransformTracker m_Tracker;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar && isActiveAndEnabled) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null) m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : rectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        // 0 when the content's left (bottom) edge is at the view's, 1 when its right (top) edge is.
        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float content = m_ContentBounds.size[axis], view = m_ViewBounds.size[axis];
            if (content <= view) return m_ViewBounds.min[axis] > m_ContentBounds.min[axis] ? 1 : 0;
            return (m_ViewBounds.min[axis] - m_ContentBounds.min[axis]) / (content - view);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            UpdateBounds();
            float hidden = m_ContentBounds.size[axis] - m_ViewBounds.size[axis];
            float contentMin = m_ViewBounds.min[axis] - value * hidden;
            Vector3 local = m_Content.localPosition;
            float newLocal = local[axis] + contentMin - m_ContentBounds.min[axis];
            if (Mathf.Abs(local[axis] - newLocal) > 0.01f)
            {
                local[axis] = newLocal;
                m_Content.localPosition = local;
                m_Velocity[axis] = 0;
                UpdateBounds();
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            UpdateBounds();
            m_Dragging = true;
        }

        // Moves the content with the pointer (delta in screen pixels) on the scrolling axes, kept
        // inside the view unless the movement type is Unrestricted.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector3 scale = viewRect.lossyScale;
            Vector2 delta = new Vector2(scale.x != 0 ? eventData.delta.x / scale.x : 0, scale.y != 0 ? eventData.delta.y / scale.y : 0);
            UpdateBounds();
            Vector2 position = m_Content.anchoredPosition + delta;
            position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            UpdateBounds();
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && offset != Vector2.zero)
            {
                SetContentAnchoredPosition(m_Content.anchoredPosition + offset);
                offset = CalculateOffset(Vector2.zero);
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                UpdateScrollbars(offset);
                m_OnValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        protected void UpdatePrevData()
        {
            m_PrevPosition = m_Content != null ? m_Content.anchoredPosition : Vector2.zero;
            m_PrevViewBounds = m_ViewBounds;
            m_PrevContentBounds = m_ContentBounds;
        }

        private void UpdateScrollbars(Vector2 offset)
        {
            if (m_HorizontalScrollbar)
            {
                m_HorizontalScrollbar.size = m_ContentBounds.size.x > 0 ? Mathf.Clamp01((m_ViewBounds.size.x - Mathf.Abs(offset.x)) / m_ContentBounds.size.x) : 1;
                m_HorizontalScrollbar.value = horizontalNormalizedPosition;
            }
            if (m_VerticalScrollbar)
            {
                m_VerticalScrollbar.size = m_ContentBounds.size.y > 0 ? Mathf.Clamp01((m_ViewBounds.size.y - Mathf.Abs(offset.y)) / m_ContentBounds.size.y) : 1;
                m_VerticalScrollbar.value = verticalNormalizedPosition;
            }
        }

        // The view's rect and the content's rect in the view's space. Content smaller than the view
        // counts as view-sized, grown around the content's pivot.
        protected void UpdateBounds()
        {
            Rect vr = viewRect.rect;
            m_ViewBounds = new Bounds(vr.center, vr.size);
            m_ContentBounds = GetBounds();
            if (m_Content == null) return;
            Vector3 size = m_ContentBounds.size, center = m_ContentBounds.center;
            Vector3 excess = m_ViewBounds.size - size;
            if (excess.x > 0)
            {
                center.x -= excess.x * (m_Content.pivot.x - 0.5f);
                size.x = m_ViewBounds.size.x;
            }
            if (excess.y > 0)
            {
                center.y -= excess.y * (m_Content.pivot.y - 0.5f);
                size.y = m_ViewBounds.size.y;
            }
            m_ContentBounds = new Bounds(center, size);
        }

        private Bounds GetBounds()
        {
            if (m_Content == null) return new Bounds();
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            foreach (Vector3 c in corners)
            {
                Vector3 p = viewRect.InverseTransformPoint(c);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            Bounds b = new Bounds(min, Vector3.zero);
            b.Encapsulate(max);
            return b;
        }

        // How far the content must move (after moving it by delta) to stay inside the view.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentBounds.min, max = m_ContentBounds.max;
            for (int axis = 0; axis < 2; axis++)
            {
                if (!(axis == 0 ? m_Horizontal : m_Vertical)) continue;
                float lo = min[axis] + delta[axis], hi = max[axis] + delta[axis];
                if (lo > m_ViewBounds.min[axis]) offset[axis] = m_ViewBounds.min[axis] - lo;
                else if (hi < m_ViewBounds.max[axis]) offset[axis] = m_ViewBounds.max[axis] - hi;
            }
            return offset;
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing != CanvasUpdate.PostLayout) return;
            UpdateBounds();
            UpdateScrollbars(Vector2.zero);
            UpdatePrevData();
        }

        public virtual void LayoutComplete() { }

        public virtual void GraphicUpdateComplete() { }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
        }

        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            if (m_HorizontalScrollbar) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Tracker.Clear();
            m_Velocity = Vector2.zero;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange() { SetDirty(); }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return -1; } }
        public virtual float preferredWidth { get { return -1; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return -1; } }
        public virtual float preferredHeight { get { return -1; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return -1; } }

        /// <summary>
        /// This only clears the tracker. The stub does not hide its scrollbars or shrink the
        /// viewport to make room for them, which Unity's ScrollRect does through its scrollbar
        /// visibility settings.
        /// </summary>
        public virtual void SetLayoutHorizontal() { m_Tracker.Clear(); }

        public virtual void SetLayoutVertical() { UpdateBounds(); }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
