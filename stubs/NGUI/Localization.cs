// Replacement for the NGUI toolkit: Localization, the texts of the current language, read as "key = value" lines from Resources/Localization/<language>.txt.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInstance;

    string mLanguage;
    Dictionary<string, string> mTexts = new Dictionary<string, string>();

    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("Localization");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<Localization>();
                mInstance.Load(PlayerPrefs.GetString("Language", "English"));
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Setting it loads that language's file and remembers the choice in PlayerPrefs "Language".
    /// </summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value) return;
            Load(value);
            PlayerPrefs.SetString("Language", value);
        }
    }

    /// <summary>
    /// The text of the key (the key itself when the language has none), formatted with args.
    /// </summary>
    public string Get(string key, params object[] args)
    {
        string text;
        if (!mTexts.TryGetValue(key, out text))
        {
            text = key;
        }
        return args.Length > 0 ? string.Format(text, args) : text;
    }

    void Load(string language)
    {
        mLanguage = language;
        mTexts.Clear();
        // A language that ships no file shows the English texts.
        TextAsset asset = Resources.Load("Localization/" + language) as TextAsset;
        if (asset == null) asset = Resources.Load("Localization/English") as TextAsset;
        if (asset == null) return;

        // A "\n" in a value is a line break; lines without '=' and "//" comments are skipped.
        foreach (string line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq < 0 || line.TrimStart().StartsWith("//")) continue;
            mTexts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }
}
