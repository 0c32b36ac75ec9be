using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bullet of a review checklist: its text built from bold and plain pairs, the chapters it
/// links to, and its checked state saved in PlayerPrefs under its key.
/// </summary>
public class ChecklistElement
{
    /// <summary>
    /// How many bullets of all checklists are checked now; ChecklistContent.totalCheckedItems
    /// only keeps the highest count reached.
    /// </summary>
    const string checkedCountKey = "_checked_count_v1";

    public string playerPrefsKey;
    public List<AssetList.Chapter> links;
    public string text;

    public bool isChecked { get { return PlayerPrefs.GetInt(playerPrefsKey, 0) == 1; } }

    public ChecklistElement(string key, List<KeyValuePair<string, string>> bullets, List<AssetList.Chapter> links)
    {
        playerPrefsKey = key;
        this.links = links ?? new List<AssetList.Chapter>();
        text = string.Empty;
        foreach (var bullet in bullets)
        {
            // A pair's bold part, when it has one, comes before its plain text.
            if (!string.IsNullOrEmpty(bullet.Key))
            {
                text += "<b>" + bullet.Key + "</b>";
            }
            text += bullet.Value;
        }
    }

    /// <summary>
    /// Saves the state and, when it changes, the count of checked bullets, handing that count to
    /// ChecklistContent.totalCheckedItems.
    /// </summary>
    public static void SetCheckedState(string key, bool state)
    {
        if ((PlayerPrefs.GetInt(key, 0) == 1) == state)
        {
            return;
        }
        PlayerPrefs.SetInt(key, state ? 1 : 0);
        int count = PlayerPrefs.GetInt(checkedCountKey, 0) + (state ? 1 : -1);
        PlayerPrefs.SetInt(checkedCountKey, count);
        // The getter loads the saved total first, so the setter compares against it, not -1.
        if (count > ChecklistContent.totalCheckedItems)
        {
            ChecklistContent.totalCheckedItems = count;
        }
    }
}
