using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical list on the scroll's content that shows a long list with a fixed pool of rows.
/// TODO(course list issue): recycling rows as the content scrolls.
/// </summary>
public abstract class LargeListScrollRect : VerticalLayoutGroup
{
    [SerializeField] protected ScrollRect scroll;
    [SerializeField] protected Transform headerContainer;
    [SerializeField] protected Transform extraChildContainer;
    [SerializeField] protected int m_ElementsAboveTop = 2;

    protected int currIndex;
    protected bool isJumping;
    protected float paddingDelta;
    protected float currPadding;

    protected abstract int valuesCount { get; }

    protected virtual float AddObjectToBottom(RectTransform child, LargeListScrollRectElement textElement) { return 0; }
    protected virtual float AddObjectToTop(RectTransform child, LargeListScrollRectElement textElement) { return 0; }
    protected abstract RectTransform GetCorrectChild(bool isHeader, RectTransform currChild);
    protected abstract float GetBufferOffset();
    protected abstract bool ShouldIndexBeHeader(int index);
    protected abstract void SetElement(LargeListScrollRectElement textElement, int index, bool justText);

    protected T GetCorrectChild<T>(bool isHeader, ref RectTransform child) where T : Component
    {
        return child.GetComponent<T>();
    }

    protected void SetCorrectChildAtIndex(int i, int index, ref RectTransform child, out LargeListScrollRectElement textElement)
    {
        textElement = child.GetComponent<LargeListScrollRectElement>();
    }

    protected void SetElementCorrected(LargeListScrollRectElement textElement, int index, bool justText) { }

    protected virtual void SimpleRefreshElement(int i, RectTransform child, out LargeListScrollRectElement textElement)
    {
        textElement = child.GetComponent<LargeListScrollRectElement>();
    }

    public virtual void SimpleRefresh() { }
    public virtual void Refresh() { }
    protected void ResetElements(bool instant) { }
    protected void RollBackToCurrentTop() { }
    protected virtual void JumpToIndex(int index, bool rollback = true) { }
}
