using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Text by numeric key, from the table Resources/Text/lang.
/// </summary>
public static class LTLocalization
{
    static Dictionary<string, string> texts;

    /// <summary>
    /// Loads the table on first use; an unknown key comes back as is.
    /// </summary>
    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Text/lang").text);
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
