using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bullet of a review checklist. TODO(checklist issue).
/// </summary>
public class ChecklistElement
{
    public string playerPrefsKey;
    public List<AssetList.Chapter> links;
    public string text;

    public bool isChecked { get { return PlayerPrefs.GetInt(playerPrefsKey, 0) == 1; } }

    public ChecklistElement(string key, List<KeyValuePair<string, string>> bullets, List<AssetList.Chapter> links)
    {
        playerPrefsKey = key;
        this.links = links ?? new List<AssetList.Chapter>();
        text = string.Empty;
    }

    public static void SetCheckedState(string key, bool state)
    {
        PlayerPrefs.SetInt(key, state ? 1 : 0);
    }
}
