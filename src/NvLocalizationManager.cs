using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's text by key, read from the "Localization/Strings" resource; a missing key reads as
/// itself.
/// </summary>
public class NvLocalizationManager : Singlton
{
    private Dictionary<string, string> mStrings = new Dictionary<string, string>();

    void Awake()
    {
        TextAsset text = Resources.Load("Localization/Strings") as TextAsset;
        if (text != null)
        {
            mStrings = JsonMapper.ToObject<Dictionary<string, string>>(text.text);
        }
    }

    public string GetValue(string key)
    {
        string value;
        if (mStrings.TryGetValue(key, out value))
        {
            return value;
        }
        Utility.DebugLogWarning("NvLocalizationManager: no text for " + key);
        return key;
    }
}
