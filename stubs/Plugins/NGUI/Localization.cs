// Stand-in for NGUI 2.x Localization and UILocalize (NGUI is not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Reads "key = value" lines from the TextAsset named currentLanguage (assets/Localization.txt by default); Get returns the key itself when missing.</summary>
public class Localization : MonoBehaviour
{
    static Localization mInstance;

    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    public string startingLanguage = "Localization";
    public TextAsset[] languages;

    Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;

    public string currentLanguage
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
                currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
            return mLanguage;
        }
        set
        {
            if (mLanguage == value && mLanguage != null) return;
            mLanguage = value;
            mDictionary = new Dictionary<string, string>();
            TextAsset asset = null;
            if (languages != null) foreach (TextAsset t in languages) if (t != null && t.name == value) asset = t;
            if (asset == null && !string.IsNullOrEmpty(value)) asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
            if (asset != null) Load(asset);
            PlayerPrefs.SetString("Language", value);
            UIRoot.Broadcast("OnLocalize", this);
        }
    }

    void Awake()
    {
        if (mInstance == null) { mInstance = this; DontDestroyOnLoad(gameObject); }
        else if (mInstance != this) Destroy(gameObject);
    }
    void Start() { if (string.IsNullOrEmpty(mLanguage)) currentLanguage = PlayerPrefs.GetString("Language", startingLanguage); }
    void OnDestroy() { if (mInstance == this) mInstance = null; }

    void Load(TextAsset asset)
    {
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//") || line.StartsWith("#")) continue;
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }

    public string Get(string key)
    {
        if (mLanguage == null) { string unused = currentLanguage; }
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }
}

/// <summary>Sets its label's text (or sprite's name) to Localization.instance.Get(key) on start, on enable and on OnLocalize.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;
    string mLanguage;
    bool mStarted = false;

    void OnLocalize(Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }
    void OnEnable() { if (mStarted && Localization.instance != null) Localize(); }
    void Start() { mStarted = true; if (Localization.instance != null) Localize(); }

    public void Localize()
    {
        Localization loc = Localization.instance;
        UIWidget w = GetComponent<UIWidget>();
        UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
        string val = string.IsNullOrEmpty(key) ? "" : loc.Get(key);
        // NGUI's own UILocalize, when the label belongs to a UIInput, sets that input's default
        // text instead. Here the label's text is always overwritten.
        if (lbl != null) lbl.text = val;
        else if (sp != null) { sp.spriteName = val; sp.MakePixelPerfect(); }
        mLanguage = loc.currentLanguage;
    }
}
