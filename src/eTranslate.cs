/// <summary>
/// Loads a key=value translation table from a Unity Resources text asset named after the current
/// language, and answers lookups from it. Initialize must run first: it takes the language saved in
/// PlayerPrefs, or the system language when none is saved or the system language changed since the
/// last save. ChangeLanguage maps that name to a supported one, with English as the fallback, saves
/// both prefs and rebuilds the dictionary through LoadTranslations. If no asset exists for the
/// language, loading switches to English and loads again. Before Initialize, Translate returns keys
/// unchanged.
/// </summary>
public static class eTranslate {

    /// <summary>
    /// When true, Translate logs every key it cannot find.
    /// </summary>
    private const bool debug = true;

    private static string language;
    private static System.Collections.Generic.Dictionary<string, string> translatedDict;

    public static void Initialize() {
        translatedDict = new System.Collections.Generic.Dictionary<string, string>();
        language = UnityEngine.PlayerPrefs.GetString("eTranslate_language", string.Empty);

        if (language == string.Empty) {
            language = string.Empty + UnityEngine.Application.systemLanguage;
        } else {
            // The saved language is dropped when the device language differs from the one stored
            // at the last ChangeLanguage, so a device change overrides an earlier choice.
            if (UnityEngine.PlayerPrefs.GetString("eTranslate_systemLanguage", string.Empty) != string.Empty + UnityEngine.Application.systemLanguage) {
                language = string.Empty + UnityEngine.Application.systemLanguage;
            }
        }

        ChangeLanguage(language);
    }

    public static void ChangeLanguage(string newLanguage) {
        // The switch below has no case for plain "Chinese", so it is mapped here first.
        if (newLanguage == "Chinese") {
            newLanguage = "ChineseSimplified";
        }

        switch (newLanguage) {
            case "Hindi":
            case "Arabic":
            case "Japanese":
            case "ChineseSimplified":
            case "ChineseTraditional":
            case "Korean":
            case "French":
            case "Spanish":
            case "Portuguese":
            case "Russian":
            case "German":
            case "Italian":
            case "Turkish":
            case "English":
                break;
            // Any unlisted name, including an empty one, becomes English.
            default:
                newLanguage = "English";
                break;
        }

        language = newLanguage;
        UnityEngine.PlayerPrefs.SetString("eTranslate_language", language);
        UnityEngine.PlayerPrefs.SetString("eTranslate_systemLanguage", string.Empty + UnityEngine.Application.systemLanguage);
        LoadTranslations();
    }

    public static string Translate(string stringID) {
        if (translatedDict == null) {
            return stringID;
        }

        string newString = string.Empty;

        if (translatedDict.ContainsKey(stringID)) {
            newString = translatedDict[stringID];
        } else {            
            // A missing key falls back to itself with underscores as spaces, so "Main_Menu" gives
            // "Main Menu".
            newString = stringID.Replace("_", " ");
            if (debug) { 
                UnityEngine.Debug.Log("ETRANSLATE: No entry for: " + stringID);
            }
        }

        return newString;
    }

    private static void LoadTranslations() {
        // The asset path is the folder plus the language, for example "Translations/French".
        UnityEngine.TextAsset theTextFile = (UnityEngine.Resources.Load("Translations/" + language) as UnityEngine.TextAsset);

        if (theTextFile == null) {
            UnityEngine.Debug.Log("No translation file for: " + language + " (default to English)");
            ChangeLanguage("English");
            return;
        }

        string varTempKey = string.Empty;
        string varTempData = string.Empty;
        
        translatedDict = new System.Collections.Generic.Dictionary<string, string>();

        string txtFileData = theTextFile.text;
        // Lines split on '\n' only; a trailing '\r' from CRLF endings is removed by the Trim calls
        // below.
        string[] lines = txtFileData.Split("\n"[0]);

        for (int i = 0; i < lines.Length; i++) {
            
            //Split by the first =
            string[] varTemp = lines[i].Split(new char[] {'='}, 2);

            //Check for comments
            if (varTemp[0].IndexOf("/*") != -1) {
                continue;
            }
            
            // Splitting with a count of 2 keeps later '=' in the value, so "a=b=c" gives key "a"
            // and value "b=c".
            if (varTemp.Length == 2) {

                varTempKey = varTemp[0].Trim();
                // Every double quote is removed, not only the surrounding ones.
                varTempKey = varTempKey.Replace("\"", string.Empty);
                
                varTempData = varTemp[1].Trim();
                varTempData = varTempData.Replace("\"", string.Empty);

                // The first occurrence of a duplicate key wins, but varTempKey still points at it,
                // so continuation lines after a duplicate append to the first value.
                if (translatedDict.ContainsKey(varTempKey)) {
                    UnityEngine.Debug.Log("Already has key for: " + varTempKey);
                } else {
                    translatedDict.Add(varTempKey, varTempData);
                }
                
            } else {

                varTempData = varTemp[0].Trim();
                varTempData = varTempData.Replace("\"", string.Empty);

                // A line without '=' continues the previous value on a new line, so "a=x" then "y"
                // yields "x\ny"; a blank line adds nothing. Before any key is read, the empty key
                // matches nothing and such lines are dropped.
                if (translatedDict.ContainsKey(varTempKey) && varTempData != string.Empty) {
                    translatedDict[varTempKey] += "\n" + varTempData;
                }
            }            
        }                        
    }
}
