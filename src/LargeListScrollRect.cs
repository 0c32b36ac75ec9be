using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical list on a scroll view's content that shows a long list of values with a fixed pool
/// of rows, the content's children. Child i shows value currIndex + i - m_ElementsAboveTop: the rows
/// start m_ElementsAboveTop rows above the top one in view, and rows outside the values are blank.
/// As the content scrolls, the row leaving one end moves to the other end with the next value, and
/// the padding above the rows changes by its height so the rows in view keep their place. Header
/// values are shown by rows from the header pool (headerContainer), the others by rows from the
/// spare element pool (extraChildContainer), swapped in through GetCorrectChild.
/// </summary>
public abstract class LargeListScrollRect : VerticalLayoutGroup
{
    [SerializeField] protected ScrollRect scroll;
    [SerializeField] protected Transform headerContainer;
    [SerializeField] protected Transform extraChildContainer;
    // Rows kept above the top row in view.
    [SerializeField] protected int m_ElementsAboveTop = 2;

    // The value of the top row in view (child m_ElementsAboveTop).
    protected int currIndex;
    // Set by a jump or refresh until the content has been moved for it and has settled.
    protected bool isJumping;
    // How far the content is still to be moved down for a jump or refresh.
    protected float paddingDelta;
    // The space above the first row; -GetBufferOffset() at the start of the list.
    protected float currPadding;

    private readonly HashSet<Transform> headers = new HashSet<Transform>();

    protected abstract int valuesCount { get; }

    protected abstract RectTransform GetCorrectChild(bool isHeader, RectTransform currChild);
    protected abstract float GetBufferOffset();
    protected abstract bool ShouldIndexBeHeader(int index);
    protected abstract void SetElement(LargeListScrollRectElement textElement, int index, bool justText);
    public abstract void Refresh();
    protected abstract void JumpToIndex(int index, bool rollback = true);

    /// <summary>
    /// Where child i starts. The rows above the top one in view start their spacing higher, so the
    /// top row starts at the total height (with spacing) of the values before it.
    /// </summary>
    private float RowTop(int child)
    {
        float top = currPadding - m_ElementsAboveTop * m_Spacing;
        for (int i = 0; i < child; i++)
        {
            top += LayoutUtility.GetPreferredHeight(transform.GetChild(i) as RectTransform) + m_Spacing;
        }
        return top;
    }

    /// <summary>
    /// Moves the top row to the bottom, with the value after the last row; returns the padding added.
    /// </summary>
    protected virtual float AddObjectToBottom(RectTransform child, LargeListScrollRectElement textElement)
    {
        float size = LayoutUtility.GetPreferredHeight(child) + m_Spacing;
        currPadding += size;
        currIndex++;
        int last = transform.childCount - 1;
        SetCorrectChildAtIndex(last, currIndex + last, ref child, out textElement);
        SetElementCorrected(textElement, currIndex + last, false);
        return size;
    }

    /// <summary>
    /// Moves the bottom row to the top, with the value before the first row; returns the padding taken.
    /// </summary>
    protected virtual float AddObjectToTop(RectTransform child, LargeListScrollRectElement textElement)
    {
        currIndex--;
        SetCorrectChildAtIndex(0, currIndex, ref child, out textElement);
        SetElementCorrected(textElement, currIndex, false);
        float size = LayoutUtility.GetPreferredHeight(child) + m_Spacing;
        currPadding -= size;
        return size;
    }

    /// <summary>
    /// The component T of a row of the wanted kind at child's place: a row of the other kind is
    /// parked in its pool and one of the wanted kind takes its sibling index.
    /// </summary>
    protected T GetCorrectChild<T>(bool isHeader, ref RectTransform child) where T : Component
    {
        if (headers.Contains(child) != isHeader)
        {
            int sibling = child.GetSiblingIndex();
            child = GetCorrectChild(!isHeader, child);
            child.SetParent(transform, false);
            child.SetSiblingIndex(sibling);
            if (isHeader)
            {
                headers.Add(child);
            }
        }
        return child.GetComponent<T>();
    }

    /// <summary>
    /// Puts child at sibling i, as a header row or not as the value index stands for.
    /// </summary>
    protected void SetCorrectChildAtIndex(int i, int index, ref RectTransform child, out LargeListScrollRectElement textElement)
    {
        child.SetSiblingIndex(i);
        textElement = GetCorrectChild<LargeListScrollRectElement>(ShouldIndexBeHeader(index - m_ElementsAboveTop), ref child);
    }

    /// <summary>
    /// Shows the value for a row index (a value index plus m_ElementsAboveTop), or a blank row.
    /// </summary>
    protected void SetElementCorrected(LargeListScrollRectElement textElement, int index, bool justText)
    {
        index -= m_ElementsAboveTop;
        if (index >= 0 && index < valuesCount)
        {
            textElement.Activate();
            SetElement(textElement, index, justText);
        }
        else
        {
            textElement.Deactivate();
        }
    }

    /// <summary>
    /// Shows the values again in the rows where they are.
    /// </summary>
    public virtual void SimpleRefresh()
    {
        LargeListScrollRectElement textElement;
        for (int i = 0; i < transform.childCount; i++)
        {
            SimpleRefreshElement(i, transform.GetChild(i) as RectTransform, out textElement);
            SetElementCorrected(textElement, i + currIndex, false);
        }
    }

    protected virtual void SimpleRefreshElement(int i, RectTransform child, out LargeListScrollRectElement textElement)
    {
        textElement = child.GetComponent<LargeListScrollRectElement>();
    }

    /// <summary>
    /// Goes back to the start of the list; with setElements the rows show it at once, otherwise the
    /// caller sets them.
    /// </summary>
    protected void ResetElements(bool setElements)
    {
        currIndex = 0;
        paddingDelta = 0;
        currPadding = -GetBufferOffset();
        if (setElements)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
            LargeListScrollRectElement textElement;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                SetCorrectChildAtIndex(i, i, ref child, out textElement);
                SetElementCorrected(textElement, i, false);
            }
        }
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    /// <summary>
    /// Puts the top row's start at the top of the view, dropping any move still to be done.
    /// </summary>
    protected void RollBackToCurrentTop()
    {
        paddingDelta = 0;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, RowTop(m_ElementsAboveTop));
    }

    /// <summary>
    /// After the scroll view has moved the content: applies a jump's move, then recycles rows until
    /// the top row in view is the one at the top of the view. A jump ends in the frame after its
    /// move, once the scroll view has kept the moved content inside its bounds.
    /// </summary>
    protected virtual void LateUpdate()
    {
        bool moved = paddingDelta != 0;
        if (moved)
        {
            rectTransform.anchoredPosition += new Vector2(0, paddingDelta);
            paddingDelta = 0;
        }

        // Heights added in another order may differ in the last digits.
        float y = rectTransform.anchoredPosition.y + 0.01f;
        int last = transform.childCount - 1;
        bool recycled = false;
        while (currIndex < valuesCount - 1 && y >= RowTop(m_ElementsAboveTop + 1))
        {
            RectTransform child = transform.GetChild(0) as RectTransform;
            AddObjectToBottom(child, child.GetComponent<LargeListScrollRectElement>());
            recycled = true;
        }
        while (currIndex > 0 && y < RowTop(m_ElementsAboveTop))
        {
            RectTransform child = transform.GetChild(last) as RectTransform;
            AddObjectToTop(child, child.GetComponent<LargeListScrollRectElement>());
            recycled = true;
        }
        if (recycled)
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        if (!moved)
        {
            isJumping = false;
        }
    }

    /// <summary>
    /// Rows at their preferred heights from the padding down; the content ends with the last row
    /// that shows a value, so the scroll view stops there.
    /// </summary>
    public override void SetLayoutVertical()
    {
        float top = RowTop(0), end = 0;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            float size = LayoutUtility.GetPreferredHeight(rectChildren[i]);
            SetChildAlongAxis(rectChildren[i], 1, top, size);
            top += size;
            if (currIndex + i - m_ElementsAboveTop < valuesCount)
            {
                end = top;
            }
            top += m_Spacing;
        }
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(0, end));
    }
}
