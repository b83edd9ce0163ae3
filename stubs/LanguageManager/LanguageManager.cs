// Stand-in for the localization library's LanguageManager (the library is not here): a singleton that keeps the
// current language and answers GetTextValue("Section.Key") from Resources/Languages/<code>.txt, one
// `Section.Key=value` line a key (`#` lines are comments, `\n` is a line break). The default language is kept in
// PlayerPrefs and used at the next start.
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    const string DefaultLanguageKey = "LanguageManager.DefaultLanguage";

    static LanguageManager instance;
    Dictionary<string, string> texts = new Dictionary<string, string>();

    public string language { get; private set; }

    // the library creates its own object, kept across scenes
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("LanguageManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<LanguageManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        ChangeLanguage(PlayerPrefs.GetString(DefaultLanguageKey, "en"));
    }

    public void ChangeLanguage(string code)
    {
        texts.Clear();
        foreach (string line in Resources.Load<TextAsset>("Languages/" + code).text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (line.StartsWith("#") || eq < 0) continue;
            texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
        }
        language = code;
    }

    public string GetTextValue(string key)
    {
        string value;
        if (!texts.TryGetValue(key, out value)) Debug.LogWarning("LanguageManager: no text for " + key + " in " + language);
        return value;
    }

    // Application.systemLanguage as a code, when the game has strings for it (the languages below); "en" otherwise
    public string GetSystemLanguage()
    {
        string code;
        return SystemLanguageCodes.TryGetValue(Host.SystemLanguage, out code) ? code : "en";
    }

    public void SetDefaultLanguage(string code)
    {
        PlayerPrefs.SetString(DefaultLanguageKey, code);
    }

    static readonly Dictionary<string, string> SystemLanguageCodes = new Dictionary<string, string>
    {
        { "English", "en" }, { "Russian", "ru" }, { "German", "de" }, { "French", "fr" }, { "Portuguese", "pt" },
        { "Spanish", "es" }
    };
}
