/*
 * Lays children out in one column of rows that all share one height, scaled from the group's
 * current width, and drives its own height to fit them. The vertical input pass stores that row
 * height in newHeight and the vertical set pass reuses it, so the layout system's
 * calculate-then-set order is required. With resize off, every layout pass does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutHeightBasedOnWidth : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// Gates every layout pass: when false, the base pass that gathers children is skipped and
        /// no child is moved.
        /// </summary>
        [SerializeField]
        private bool m_Resize = false;

        [SerializeField]
        private float m_BaseHeight;
        [SerializeField]
        private float m_BaseWidth;
        [SerializeField]
        private float m_ScaleFactor = 1f;
        /// <summary>
        /// Row height from the last vertical input pass, read by SetChildrenAlongAxisNonLayout.
        /// </summary>
        private float newHeight;

        #region EXPOSED PROPERTIES

        public bool resize
        {
            get { return m_Resize; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_Resize, value)) SetDirty(); }
        }
        public float baseHeight
        {
            get { return m_BaseHeight; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_BaseHeight, value)) SetDirty(); }
        }
        public float baseWidth
        {
            get { return m_BaseWidth; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_BaseWidth, value)) SetDirty(); }
        }
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_ScaleFactor, value)) SetDirty(); }
        }

        #endregion

        #region LAYOUT METHODS

        public override void CalculateLayoutInputHorizontal()
        {
            if (resize)
            {
                base.CalculateLayoutInputHorizontal();
                // The group is treated as vertical here, so the reported width is the widest child
                // plus padding rather than a sum of widths.
                CalcAlongAxis(0, true);
            }
        }

        public override void CalculateLayoutInputVertical()
        {
            if (resize)
            {

                // Example: baseHeight 100, baseWidth 200 and a width of 300 give 150. A
                // scaleFactor of 0.5 then pulls that back to 100 + 50 * 0.5 = 125; 0 keeps
                // baseHeight and 1 keeps the full ratio.
                newHeight = (baseHeight * rectTransform.rect.width) / baseWidth;
                newHeight = baseHeight + (newHeight - baseHeight) * scaleFactor;
                // The minimum is padding alone. The preferred height is every row at newHeight
                // plus the gaps between rows. Flexible stays 0.
                if (rectChildren.Count == 0)
                {
                    SetLayoutInputForAxis(padding.vertical, padding.vertical, 0, 1);
                }
                else
                {
                    SetLayoutInputForAxis(padding.vertical, padding.vertical + newHeight * rectChildren.Count + spacing * (rectChildren.Count - 1), 0, 1);
                }
            }
        }

        public override void SetLayoutHorizontal()
        {
            if (resize)
            {
                SetChildrenAlongAxisNonLayout(0, true);
            }
        }

        public override void SetLayoutVertical()
        {
            if (resize)
            {
                SetChildrenAlongAxisNonLayout(1, true);
            }
        }

        #endregion
        protected void SetChildrenAlongAxisNonLayout(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            // The horizontal pass takes the first branch and stretches each child to the inner
            // width. The vertical pass takes the second branch and stacks the rows.
            bool alongOtherAxis = (isVertical ^ (axis == 1));
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    SetChildAlongAxis(child, axis, (axis == 0 ? padding.left : padding.top), innerSize);
                }
            }
            else
            {
                // The group drives its own height, so nothing else can set it while this is
                // active.
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
                float pos = (axis == 0 ? padding.left : padding.top);

                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    SetChildAlongAxis(child, axis, pos, newHeight);
                    pos += newHeight + spacing;
                }
                // pos ends with one trailing spacing, taken off so the size matches the preferred
                // height: spacing between rows only, plus the bottom padding.
                if (rectChildren.Count > 0)
                    pos -= spacing;
                pos += (axis == 0 ? padding.right : padding.bottom);
                rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, pos);
            }
        }
    }
}
