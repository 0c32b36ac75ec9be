using System;
using System.Collections;
using System.Collections.Generic;
using AssetList;

/// <summary>
/// Saved chapters and notecards. TODO(favorites issue).
/// </summary>
public class FavoritesManager : Singleton<FavoritesManager>
{
    public List<AssetListObject> favorites = new List<AssetListObject>();

    public void LoadFromDisk() { }

    public void ConvertAllOldViewsAndNotecards() { }

    public IEnumerator Load(Action onComplete)
    {
        onComplete();
        yield break;
    }

    public bool IsAssetFavorited(Chapter chapter) { return favorites.Contains(chapter); }

    public void ToggleViewIsFavorite(Chapter chapter) { }

    public IEnumerator MakeNewNotecard(string name, Chapter chapter, int x, int y, int width, int height) { yield break; }

    public string GetNotecardName(string name) { return name; }

    public void Sort() { }
}
