/*
 * Reports its content's minimum and preferred size, capped per axis by maxSize, as the scroll
 * view's own layout size. The input passes store the capped values, and the size properties return
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// A variant of ScrollRectResizeContent that reports the minimum and preferred size of its content, limited by a maximum size, as its own layout size.
    /// </summary>
    public class ScrollRectMatchContentSize : ScrollRectResizeContent
    {
        [SerializeField]
        protected Vector2 m_MaxSize;

        /// <summary>
        /// Set by the input passes and read by the properties below, so they keep their old values
        /// until the next pass.
        /// </summary>
        protected float m_MinWidth;
        protected float m_PreferredWidth;
        protected float m_MinHeight;
        protected float m_PreferredHeight;

        public Vector2 maxSize
        {
            get { return m_MaxSize; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_MaxSize, value)) base.SetDirty(); }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            m_MinWidth = Mathf.Min(m_MaxSize.x, LayoutUtility.GetMinSize(content, (int)RectTransform.Axis.Horizontal));
            // Example: with maxSize.x at 400, content preferring 650 reports 400, and content
            // preferring 300 reports 300.
            m_PreferredWidth = Mathf.Min(m_MaxSize.x, LayoutUtility.GetPreferredSize(content, (int)RectTransform.Axis.Horizontal));
        }

        public override void CalculateLayoutInputVertical()
        {
            m_MinHeight = Mathf.Min(m_MaxSize.y, LayoutUtility.GetMinSize(content, (int)RectTransform.Axis.Vertical));
            m_PreferredHeight = Mathf.Min(m_MaxSize.y, LayoutUtility.GetPreferredSize(content, (int)RectTransform.Axis.Vertical));
        }

        public override float minWidth { get { return m_MinWidth; } }
        public override float preferredWidth { get { return m_PreferredWidth; } }
        /// <summary>
        /// A negative flexible size tells the layout system that this element sets no flexible
        /// value.
        /// </summary>
        public override float flexibleWidth { get { return -1; } }

        public override float minHeight { get { return m_MinHeight; } }
        public override float preferredHeight { get { return m_PreferredHeight; } }
        public override float flexibleHeight { get { return -1; } }
        /// <summary>
        /// Priority 1 takes precedence over components at the default priority of 0 on the same
        /// object, such as a Graphic.
        /// </summary>
        public override int layoutPriority { get { return 1; } }
    }
}
