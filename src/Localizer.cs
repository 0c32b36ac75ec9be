using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up the app's strings by key in Resources/localization for the current language. Each key
/// is an "s" element whose child element, named by language, holds the text.
/// </summary>
public static class Localizer
{
    private const string stringsFile = "localization";

    private static Dictionary<string, string> strings;

    /// <summary>
    /// The element name of the current language in the data files, e.g. "en".
    /// </summary>
    public static string currentLanguage
    {
        get { return "en"; }
    }

    /// <summary>
    /// The current language's name in full, e.g. "English".
    /// </summary>
    public static string fullnameLanguage
    {
        get { return Get("language_fullname"); }
    }

    /// <summary>
    /// The string for key in the current language, or the key itself when it has none.
    /// </summary>
    public static string Get(string key)
    {
        if (strings == null)
        {
            Load();
        }
        string value;
        return key != null && strings.TryGetValue(key, out value) ? value : key;
    }

    public static string Format(string key, params object[] args)
    {
        return string.Format(Get(key), args);
    }

    /// <summary>
    /// Localizes text set in a scene: the key's string, with written "\n" escapes turned into line
    /// breaks.
    /// </summary>
    public static string GetWithReplace(string text)
    {
        return Get(text).Replace("\\n", "\n");
    }

    private static void Load()
    {
        strings = new Dictionary<string, string>();
        string key = null;
        UtilityFunctions.LoadXmlElementOnly(stringsFile, reader =>
        {
            if (reader.Name == "s")
            {
                key = reader.GetAttribute("id");
            }
            else if (reader.Name == currentLanguage && key != null && !reader.IsEmptyElement && reader.Read())
            {
                strings[key] = reader.Value;
            }
        });
    }
}
