namespace UnityEngine.UI
{
    /// <summary>
    /// A vertical layout whose spacing can be changed child by child. TODO(checklist issue).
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

        protected override void CalcAlongAxis(int axis, bool isVertical)
        {
            base.CalcAlongAxis(axis, isVertical);
        }

        protected override void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            base.SetChildrenAlongAxis(axis, isVertical);
        }
    }
}
