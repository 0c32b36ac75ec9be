using UnityEngine.UI;

/// <summary>
/// A pooled row of a LargeListScrollRect; as it is, a header row that shows the value's name.
/// </summary>
public class LargeListScrollRectElement : ScrollRectElement
{
    // The set height of a padding row, or -1 for a row as tall as its text.
    private float height = -1;

    public override float preferredHeight { get { return height >= 0 ? height : base.preferredHeight; } }

    public virtual void ResetWithContent(AssetList.AssetListObject item, bool justText, bool useAsync = false)
    {
        text = item.name;
        height = item is AssetList.Padding ? (item as AssetList.Padding).height : -1;
    }

    /// <summary>
    /// Blanks the row while it stands for no value; it keeps its place in the layout.
    /// </summary>
    public virtual void Deactivate()
    {
        target.enabled = false;
    }

    public virtual void Activate()
    {
        target.enabled = true;
    }
}

/// <summary>
/// A row that shows items of type T.
/// </summary>
public abstract class AssetListScrollRectElement<T> : LargeListScrollRectElement where T : AssetList.AssetListObject
{
    public override void ResetWithContent(AssetList.AssetListObject item, bool justText, bool useAsync = false)
    {
        ResetWithContent(item as T, justText, useAsync);
    }

    public abstract void ResetWithContent(T item, bool justText, bool useAsync = false);
}
