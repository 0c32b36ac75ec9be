// Stand-in for the Unity engine: LayoutElement (layout sizes set by hand), ContentSizeFitter (sizes
// its own rect to its min or preferred size) and CanvasScaler (a constant scale factor for its canvas).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout = false;
        [SerializeField] private float m_MinWidth = -1;
        [SerializeField] private float m_MinHeight = -1;
        [SerializeField] private float m_PreferredWidth = -1;
        [SerializeField] private float m_PreferredHeight = -1;
        [SerializeField] private float m_FlexibleWidth = -1;
        [SerializeField] private float m_FlexibleHeight = -1;
        [SerializeField] private int m_LayoutPriority = 1;

        protected LayoutElement() { }

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { Set(ref m_IgnoreLayout, value); } }
        public virtual float minWidth { get { return m_MinWidth; } set { Set(ref m_MinWidth, value); } }
        public virtual float minHeight { get { return m_MinHeight; } set { Set(ref m_MinHeight, value); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { Set(ref m_PreferredWidth, value); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { Set(ref m_PreferredHeight, value); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { Set(ref m_FlexibleWidth, value); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { Set(ref m_FlexibleHeight, value); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { Set(ref m_LayoutPriority, value); } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        void Set<T>(ref T field, T value) where T : struct
        {
            if (field.Equals(value)) return;
            field = value;
            SetDirty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnTransformParentChanged() { SetDirty(); }

        // Marks directly: the object is no longer active, but the group around it must lay out again.
        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties() { SetDirty(); }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        [NonSerialized] private RectTransform m_Rect;
        private DrivenRectTransformTracker m_Tracker;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { if (m_HorizontalFit != value) { m_HorizontalFit = value; SetDirty(); } } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { if (m_VerticalFit != value) { m_VerticalFit = value; SetDirty(); } } }

        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null) m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange() { SetDirty(); }

        private void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fit = axis == 0 ? horizontalFit : verticalFit;
            if (fit == FitMode.Unconstrained) return;
            m_Tracker.Add(this, rectTransform, axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY);
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal()
        {
            m_Tracker.Clear();
            HandleSelfFittingAlongAxis(0);
        }

        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    // Constant pixel size mode only: the canvas on the same object is scaled by scaleFactor.
    [ExecuteInEditMode]
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected float m_ScaleFactor = 1;

        protected CanvasScaler() { }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = Mathf.Max(0.01f, value);
                // The new factor reaches the canvas at once here. Unity's scaler only stores it
                // and applies it to the canvas in its next Update.
                if (isActiveAndEnabled) SetScaleFactor(m_ScaleFactor);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetScaleFactor(m_ScaleFactor);
        }

        protected override void OnDisable()
        {
            SetScaleFactor(1);
            base.OnDisable();
        }

        protected void SetScaleFactor(float value)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || canvas.scaleFactor == value) return;
            canvas.scaleFactor = value;
            // A root canvas's size is the screen divided by its scale factor, so everything under it
            // may change size.
            if (transform is RectTransform rt) rt.DimensionsChanged();
        }
    }
}
