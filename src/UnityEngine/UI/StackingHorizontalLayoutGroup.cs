/*
 * Lays children out in horizontal rows, fitting as many per row as the width allows at
 * minChildSize each, and stacks the rows vertically. Rows are counted back from the last child, so
 * any short row is the first one. The horizontal pass sets allowedElements and rows, which the
 * vertical pass reads, so horizontal must run first. The size inputs treat all children as one
 * single row.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class StackingHorizontalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_MinChildSize;
        /// <summary>
        /// SetProperty marks the layout dirty when the value changes.
        /// </summary>
        public float minChildSize { get { return m_MinChildSize; } set { SetProperty(ref m_MinChildSize, value); } }

        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;
        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

        /// <summary>
        /// These fields are not serialized, so both stay true and every child counts as at least 1
        /// flexible.
        /// </summary>
        protected bool childForceExpandWidth = true;
        protected bool childForceExpandHeight = true;

        /// <summary>
        /// Number of children in a full row, set in SetLayoutHorizontal.
        /// </summary>
        private int allowedElements;

        private int rows = 1;
    

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float totalMin, totalPreferred, totalFlexible;

            CalculateSizes(axis, isVertical, 0, rectChildren.Count, out totalMin, out totalPreferred, out totalFlexible);

            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        /// <summary>
        /// Sums over the children from start to end. Along the axis it adds their sizes with
        /// spacing between them; across the axis it keeps the largest child plus padding.
        /// </summary>
        protected void CalculateSizes(int axis, bool isVertical, int start, int end, out float totalMin, out float totalPreferred, out float totalFlexible)
        {
            float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);
            totalMin = combinedPadding;
            totalPreferred = combinedPadding;
            totalFlexible = 0;

            bool alongOtherAxis = (isVertical ^ (axis == 1));
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            for (int i = start; i < end; i++)
            {
                RectTransform child = rectChildren[i];
                float min = LayoutUtility.GetMinSize(child, axis);
                float preferred = LayoutUtility.GetPreferredSize(child, axis);
                float flexible = LayoutUtility.GetFlexibleSize(child, axis);


                if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
                {
                    flexible = Mathf.Max(flexible, 1);
                }
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin = totalMin + min + spacing[axis];
                    totalPreferred = totalPreferred + preferred + spacing[axis];
                    totalFlexible = totalFlexible + flexible;
                }
            }

            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                // Removes the spacing added after the last child.
                totalMin -= spacing[axis];
                totalPreferred -= spacing[axis];
            }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, false);
        }

        public override void SetLayoutHorizontal()
        {
            float width = rectTransform.rect.width;
            allowedElements = rectChildren.Count;
            // Example: width 500, padding 20, spacing 10, minChildSize 100 and 5 children. Five
            // children need 560, so 4 are tried and need 450, which gives allowedElements 4 and
            // rows 2.
            while (allowedElements > 1 && width < padding.horizontal + (spacing.x*(allowedElements-1)) + m_MinChildSize*allowedElements)
            {
                allowedElements--;
            }
            rows = Mathf.CeilToInt((float)rectChildren.Count / allowedElements);
            width = Mathf.Max(width, m_MinChildSize);

            float totalMin = GetTotalMinSize(0);
            float totalPreferred = GetTotalPreferredSize(0);
            float totalFlexible = GetTotalFlexibleSize(0);

            // When there is more than one row, sizes are worked out from the last allowedElements
            // children, which form the last full row, and the same values are used for every row.
            if (allowedElements != rectChildren.Count)
            {
                CalculateSizes(0, false, rectChildren.Count - allowedElements, rectChildren.Count, out totalMin, out totalPreferred, out totalFlexible);
            }

            float pos = padding.left;
            // With nothing flexible and spare width, each row starts at the alignment offset
            // instead of padding.left.
            if (totalFlexible == 0 && totalPreferred < width)
                pos = GetStartOffset(0, totalPreferred - padding.horizontal);

            float minMaxLerp = 0;
            // Example: a total min of 200 and a total preferred of 400 in a width of 300 give 0.5,
            // so each child sits halfway between its min and preferred width.
            if (totalMin != totalPreferred)
                minMaxLerp = Mathf.Clamp01((width - totalMin) / (totalPreferred - totalMin));

            float scaleFactor = 0;
            if (width > totalPreferred)
            {
                if (totalFlexible > 0)
                    scaleFactor = (width - totalPreferred) / totalFlexible;
            }

            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                float min = LayoutUtility.GetMinSize(child, 0);
                float preferred = LayoutUtility.GetPreferredSize(child, 0);
                float flexible = LayoutUtility.GetFlexibleSize(child, 0);

                if (childForceExpandWidth)
                    flexible = Mathf.Max(flexible, 1);

                float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
                childSize += flexible * scaleFactor;

                SetChildAlongAxis(child, 0, pos, childSize);
                pos += childSize + spacing[0];

                // A row breaks after a child when the number of children still to come is a
                // multiple of allowedElements. With 5 children and 4 per row, that is after child
                // 0 and after child 4, so the first row holds one child.
                if ((rectChildren.Count - (i+1))%allowedElements == 0)
                {
                    pos = padding.left;
                    if (totalFlexible == 0 && totalPreferred < width)
                        pos = GetStartOffset(0, totalPreferred - padding.horizontal);
                }
            }
        }

        public override void SetLayoutVertical()
        {
            float height = rectTransform.rect.height;
            // Each row is as tall as the whole inner height.
            float rowHeight = height - padding.vertical;
			float rowsBelow = rows-1;
            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                

                // The last row sits at the aligned start, and each earlier row is moved up by one
                // row height plus spacing.y. With 2 rows, the first row is placed one row above
                // the last.
                float childPos = GetStartOffset(1, rowHeight) - rowsBelow*(rowHeight + spacing.y);

                SetChildAlongAxis(child, 1, childPos, rowHeight);

                // Uses the same row-break rule as the horizontal pass, so both passes agree on
                // which children share a row.
                if ((rectChildren.Count - (i + 1))%allowedElements == 0)
                {
                    rowsBelow--;
                }
            }
        }
    }
}
