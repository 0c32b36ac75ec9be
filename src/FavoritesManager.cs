using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssetList;
using UnityEngine;

/// <summary>
/// The favorites list: chapters saved from the viewer and notecards, sorted by name. Each is a file
/// in the favorites folder under the app's data folder: an empty "[chapter id].view" per chapter
/// and a ".notecard" per notecard. Earlier versions kept these files in the data folder itself.
/// </summary>
public class FavoritesManager : Singleton<FavoritesManager>
{
    private const string viewExtension = ".view";
    private const string notecardExtension = ".notecard";

    public List<AssetListObject> favorites = new List<AssetListObject>();

    private static string folder
    {
        get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "favorites")).FullName; }
    }

    public void LoadFromDisk()
    {
        favorites.Clear();
        foreach (string file in Directory.GetFiles(folder))
        {
            AssetListObject favorite = null;
            if (Path.GetExtension(file) == viewExtension)
            {
                favorite = GetChapter(Path.GetFileNameWithoutExtension(file));
            }
            else if (Path.GetExtension(file) == notecardExtension)
            {
                favorite = Notecard.Read(file);
            }
            if (favorite != null)
            {
                favorites.Add(favorite);
            }
        }
        Sort();
    }

    /// <summary>
    /// Moves the views and notecards an earlier version saved in the data folder itself into the
    /// favorites folder, and loads them.
    /// </summary>
    public void ConvertAllOldViewsAndNotecards()
    {
        bool converted = false;
        foreach (string old in Directory.GetFiles(Application.persistentDataPath))
        {
            if (Path.GetExtension(old) == viewExtension || Path.GetExtension(old) == notecardExtension)
            {
                File.Move(old, Path.Combine(folder, Path.GetFileName(old)), true);
                converted = true;
            }
        }
        if (converted)
        {
            LoadFromDisk();
        }
    }

    /// <summary>
    /// Reads the favorites again for the favorites list, then calls onComplete.
    /// </summary>
    public IEnumerator Load(Action onComplete)
    {
        LoadFromDisk();
        onComplete();
        yield break;
    }

    public bool IsAssetFavorited(Chapter chapter)
    {
        return favorites.Contains(chapter);
    }

    public void ToggleViewIsFavorite(Chapter chapter)
    {
        string file = Path.Combine(folder, chapter.id + viewExtension);
        if (favorites.Remove(chapter))
        {
            File.Delete(file);
        }
        else
        {
            File.WriteAllText(file, string.Empty);
            favorites.Add(chapter);
            Sort();
        }
    }

    /// <summary>
    /// Saves the note on screen within the region (bottom-left origin) as a notecard of the chapter.
    /// </summary>
    public IEnumerator MakeNewNotecard(string name, Chapter chapter, int x, int y, int width, int height)
    {
        Notecard notecard = new Notecard(Path.Combine(folder, Guid.NewGuid().ToString("N") + notecardExtension), GetNotecardName(name), chapter);
        MonoBehaviourSingleton<NotecardManager>.instance.TakeNote(notecard, new Rect(x, y, width, height));
        notecard.Save();
        favorites.Add(notecard);
        Sort();
        yield break;
    }

    /// <summary>
    /// The name a notecard gets: the given one, or the default name when none was given.
    /// </summary>
    public string GetNotecardName(string name)
    {
        return string.IsNullOrEmpty(name) ? Localizer.Get("default_notecard_name") : name;
    }

    public void Sort()
    {
        favorites.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.CurrentCultureIgnoreCase));
    }

    public Chapter GetChapter(string id)
    {
        return Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).OfType<Chapter>().FirstOrDefault(c => c.id == id);
    }
}
