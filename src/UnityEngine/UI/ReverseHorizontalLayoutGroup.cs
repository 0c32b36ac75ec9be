/*
 * Places children the way HorizontalLayoutGroup does, but walks them from last to first so the
 * last child lands at the start. Size inputs still come from the base class; only the two
 * placement passes are replaced.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class ReverseHorizontalLayoutGroup : HorizontalLayoutGroup
    {
        protected ReverseHorizontalLayoutGroup()
        {
        }

        #region LAYOUT METHODS

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxisCustom(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxisCustom(1, false);
        }
        #endregion
        protected void SetChildrenAlongAxisCustom(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool alongOtherAxis = (isVertical ^ (axis == 1));
            if (alongOtherAxis)
            {
                // Cross axis: each child is sized on its own and aligned by the group's alignment.
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int i = rectChildren.Count - 1; i >= 0; i--)
                {
                    RectTransform child = rectChildren[i];
                    float min = LayoutUtility.GetMinSize(child, axis);
                    float preferred = LayoutUtility.GetPreferredSize(child, axis);
                    float flexible = LayoutUtility.GetFlexibleSize(child, axis);

                    if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
                        flexible = Mathf.Max(flexible, 1);

                    // The inner size is clamped between the child's min and its preferred size. A
                    // flexible child may instead take up to the full size.
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                }
            }
            else
            {
                // Positions count from the left or top, so the reversed order starts at that padding.
                float pos = (axis == 0 ? padding.left : padding.top);
                // With nothing flexible and room to spare, the whole row is shifted by the group's
                // alignment instead of starting at the padding.
                if (GetTotalFlexibleSize(axis) == 0 && GetTotalPreferredSize(axis) < size)
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));

                float minMaxLerp = 0;
                // When the size falls between the total minimum and the total preferred, each
                // child gets the same fraction of its own min-to-preferred range. For example,
                // totals of 100 and 200 in a size of 150 give 0.5.
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));

                float scaleFactor = 0;
                // Space beyond the preferred total is shared out per unit of flexible size. For
                // example, a size of 300 with 200 preferred and a total flexible of 2 gives 50 per
                // unit.
                if (size > GetTotalPreferredSize(axis))
                {
                    if (GetTotalFlexibleSize(axis) > 0)
                        scaleFactor = (size - GetTotalPreferredSize(axis)) / GetTotalFlexibleSize(axis);
                }

                // The reversed order is the only difference from the forward placement.
                for (int i = rectChildren.Count - 1; i >= 0; i--)
                {
                    RectTransform child = rectChildren[i];
                    float min = LayoutUtility.GetMinSize(child, axis);
                    float preferred = LayoutUtility.GetPreferredSize(child, axis);
                    float flexible = LayoutUtility.GetFlexibleSize(child, axis);

                    if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
                        flexible = Mathf.Max(flexible, 1f);

                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
                    childSize += flexible * scaleFactor;
                    SetChildAlongAxis(child, axis, pos, childSize);
                    pos += childSize + spacing;
                }
            }
        }
    }
}
