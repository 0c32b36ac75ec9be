using UnityEngine.UI;

/// <summary>
/// A pooled row of a LargeListScrollRect.
/// </summary>
public abstract class LargeListScrollRectElement : ScrollRectElement
{
    public abstract void ResetWithContent(AssetList.AssetListObject obj, bool justText, bool useAsync = false);

    public virtual void Deactivate() { }

    public virtual void Activate() { }
}

/// <summary>
/// A row that shows items of type T.
/// </summary>
public abstract class AssetListScrollRectElement<T> : LargeListScrollRectElement where T : AssetList.AssetListObject
{
    public override void ResetWithContent(AssetList.AssetListObject obj, bool justText, bool useAsync = false)
    {
        ResetWithContent(obj as T, justText, useAsync);
    }

    public abstract void ResetWithContent(T obj, bool justText, bool useAsync = false);
}
