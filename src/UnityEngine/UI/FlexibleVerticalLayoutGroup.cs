namespace UnityEngine.UI
{
    /// <summary>
    /// A vertical layout whose spacing after each child comes from CalculateSpacing and
    /// CalculateSpacingTotal, so subclasses can change it child by child.
    /// </summary>
    public class FlexibleVerticalLayoutGroup : VerticalLayoutGroup
    {
        protected virtual void CalculateSpacing(RectTransform child, float childSize, ref float pos)
        {
            pos += childSize + spacing;
        }

        protected virtual void CalculateSpacingTotal(RectTransform child, float min, float preferred, ref float totalMin, ref float totalPreferred)
        {
            totalMin += min + spacing;
            totalPreferred += preferred + spacing;
        }

        void ChildHeights(RectTransform child, out float min, out float preferred, out float flexible)
        {
            min = LayoutUtility.GetMinSize(child, 1);
            preferred = LayoutUtility.GetPreferredSize(child, 1);
            flexible = LayoutUtility.GetFlexibleSize(child, 1);
            if (childForceExpandHeight)
            {
                flexible = Mathf.Max(flexible, 1);
            }
        }

        /// <summary>
        /// Vertically each child adds its heights and its spacing; the group's spacing after the
        /// last child is taken off again.
        /// </summary>
        protected override void CalcAlongAxis(int axis, bool isVertical)
        {
            if (axis == 0)
            {
                base.CalcAlongAxis(axis, isVertical);
                return;
            }
            float totalMin = padding.vertical, totalPreferred = padding.vertical, totalFlexible = 0;
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                ChildHeights(child, out min, out preferred, out flexible);
                CalculateSpacingTotal(child, min, preferred, ref totalMin, ref totalPreferred);
                totalFlexible += flexible;
            }
            if (rectChildren.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            SetLayoutInputForAxis(totalMin, Mathf.Max(totalMin, totalPreferred), totalFlexible, axis);
        }

        /// <summary>
        /// Places the children top down, sized from min towards preferred as the height allows and
        /// given the rest by their flexible sizes, each followed by its spacing.
        /// </summary>
        protected override void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            if (axis == 0)
            {
                base.SetChildrenAlongAxis(axis, isVertical);
                return;
            }
            float size = rectTransform.rect.height;
            float totalMin = GetTotalMinSize(1), totalPreferred = GetTotalPreferredSize(1), totalFlexible = GetTotalFlexibleSize(1);
            float pos = padding.top;
            if (totalFlexible == 0 && totalPreferred < size)
            {
                pos = GetStartOffset(1, totalPreferred - padding.vertical);
            }
            float lerp = totalMin != totalPreferred ? Mathf.Clamp01((size - totalMin) / (totalPreferred - totalMin)) : 0;
            float perFlexible = size > totalPreferred && totalFlexible > 0 ? (size - totalPreferred) / totalFlexible : 0;
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                ChildHeights(child, out min, out preferred, out flexible);
                float childSize = Mathf.Lerp(min, preferred, lerp) + flexible * perFlexible;
                SetChildAlongAxis(child, 1, pos, childSize);
                CalculateSpacing(child, childSize, ref pos);
            }
        }
    }
}
