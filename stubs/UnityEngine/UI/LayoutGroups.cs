// Stand-in for the Unity engine: LayoutGroup and the horizontal and vertical layout groups. They size
// and place their active, non-ignored children from the children's min, preferred and flexible sizes.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Computes a group's total min, preferred and flexible sizes from its children in the
    /// CalculateLayoutInput calls, then places the children in the SetLayout calls, which read
    /// those totals back. Unlike Unity's groups, it has no child control, child scale or
    /// reverse-order options, so it always sets each child's size.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected DrivenRectTransformTracker m_Tracker;
        private Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;
        [System.NonSerialized] private RectTransform m_Rect;
        [System.NonSerialized] private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected LayoutGroup()
        {
            if (m_Padding == null) m_Padding = new RectOffset();
        }

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }

        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null) m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        // Collects the children that take part: active, and not ignored by all their ignorers.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform t in rectTransform)
            {
                RectTransform child = t as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy) continue;
                ILayoutIgnorer[] ignorers = child.GetComponents<ILayoutIgnorer>();
                bool take = ignorers.Length == 0;
                foreach (ILayoutIgnorer i in ignorers) take |= !i.ignoreLayout;
                if (take) m_RectChildren.Add(child);
            }
            m_Tracker.Clear();
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        // Where the children start on an axis: the leading padding plus the share of the surplus
        // space that childAlignment puts before them (0, half or all of it).
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - required;
            int a = (int)childAlignment;
            float alignment = (axis == 0 ? a % 3 : a / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            // This drives the whole anchored position and size delta on either axis, and not the
            // anchors. Unity's group drives the anchors and only the x or y parts for the axis
            // being set.
            m_Tracker.Add(this, rect, DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        private bool isRootLayoutGroup
        {
            get
            {
                Transform parent = transform.parent;
                return parent == null || parent.GetComponent(typeof(ILayoutGroup)) == null;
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

        protected override void OnDidApplyAnimationProperties() { SetDirty(); }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (isRootLayoutGroup) SetDirty();
        }

        protected virtual void OnTransformChildrenChanged() { SetDirty(); }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue)) return;
            currentValue = newValue;
            SetDirty();
        }

        /// <summary>
        /// This always marks the layout at once. Unity's group defers the mark to a coroutine when
        /// it is called while the canvas is rebuilding layout.
        /// </summary>
        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing = 0;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;

        public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }

        void ChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            min = LayoutUtility.GetMinSize(child, axis);
            preferred = LayoutUtility.GetPreferredSize(child, axis);
            flexible = LayoutUtility.GetFlexibleSize(child, axis);
            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight) flexible = Mathf.Max(flexible, 1);
        }

        // The group's own sizes on an axis: along the layout direction the children's sizes add up
        // with spacing between them; across it the largest child counts. Padding is added to both.
        protected virtual void CalcAlongAxis(int axis, bool isVertical)
        {
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool across = isVertical ^ (axis == 1);
            float totalMin = pad, totalPreferred = pad, totalFlexible = 0;
            for (int i = 0; i < rectChildren.Count; i++)
            {
                float min, preferred, flexible;
                ChildSizes(rectChildren[i], axis, out min, out preferred, out flexible);
                if (across)
                {
                    totalMin = Mathf.Max(totalMin, min + pad);
                    totalPreferred = Mathf.Max(totalPreferred, preferred + pad);
                    totalFlexible = Mathf.Max(totalFlexible, flexible);
                }
                else
                {
                    float gap = i > 0 ? spacing : 0;
                    totalMin += min + gap;
                    totalPreferred += preferred + gap;
                    totalFlexible += flexible;
                }
            }
            SetLayoutInputForAxis(totalMin, Mathf.Max(totalMin, totalPreferred), totalFlexible, axis);
        }

        // Across the layout direction each child fills the inner size, kept between its min and (when
        // not flexible) its preferred size, and is aligned by childAlignment. Along it the children are
        // placed in order: sized from min towards preferred as the space allows, then given the space
        // beyond the total preferred size in proportion to their flexible sizes.
        protected virtual void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool across = isVertical ^ (axis == 1);
            if (across)
            {
                float inner = size - pad;
                foreach (RectTransform child in rectChildren)
                {
                    float min, preferred, flexible;
                    ChildSizes(child, axis, out min, out preferred, out flexible);
                    float childSize = Mathf.Clamp(inner, min, flexible > 0 ? size : preferred);
                    SetChildAlongAxis(child, axis, GetStartOffset(axis, childSize), childSize);
                }
                return;
            }

            float totalMin = GetTotalMinSize(axis), totalPreferred = GetTotalPreferredSize(axis), totalFlexible = GetTotalFlexibleSize(axis);
            float pos = axis == 0 ? padding.left : padding.top;
            if (totalFlexible == 0 && totalPreferred < size) pos = GetStartOffset(axis, totalPreferred - pad);
            float lerp = totalMin != totalPreferred ? Mathf.Clamp01((size - totalMin) / (totalPreferred - totalMin)) : 0;
            float perFlexible = size > totalPreferred && totalFlexible > 0 ? (size - totalPreferred) / totalFlexible : 0;
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                ChildSizes(child, axis, out min, out preferred, out flexible);
                float childSize = Mathf.Lerp(min, preferred, lerp) + flexible * perFlexible;
                SetChildAlongAxis(child, axis, pos, childSize);
                pos += childSize + spacing;
            }
        }
    }

    [AddComponentMenu("Layout/Horizontal Layout Group", 150)]
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    [AddComponentMenu("Layout/Vertical Layout Group", 151)]
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }
}
