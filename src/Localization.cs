/*
 * Loads delimited translation tables into named nodes and returns the text for a key in either the
 * device language or a chosen one. Awake parses each node once and stores it by node name, and the
 * first instance stays in Instance while later copies destroy themselves. LocalizeUItext
 * components call GetString, and ReLocalizeAll makes each of them look its text up again after a
 * language change.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
    public enum LocalizationBase
    {
        ZalsaRix
    }

    public enum LanguageType
    {
        systemLanguage,
        definedLanguage
    }

    /// <summary>
    /// The dictionaries and the values array are filled at runtime by ProcessNode; only the name,
    /// file and language list come from the inspector.
    /// </summary>
    [System.Serializable]
    public struct LocalizationNode
    {
        public string name;
        public TextAsset csvFile;
        public Dictionary<string,int> strings;
        public SystemLanguage[] languages;
        public Dictionary<SystemLanguage, int> langsInt;
        public string[,] values;

        /// <summary>
        /// Splits the text on newlines and each line on ';' or tab, skipping the first line and the
        /// last one. Example: a header, two rows and a final newline split into four pieces, so i
        /// runs 0 to 1 and reads the two rows.
        /// </summary>
        public void ProcessNode()
        {
            if (csvFile != null)
            {
                langsInt = new Dictionary<SystemLanguage, int>();
                for (int i = 0; i < languages.Length; i++)
                {
                    // languages[i] is read from column i, with the key column counted as 0; a
                    // repeated language makes Add throw.
                    langsInt.Add(languages[i], i);
                }
                strings = new Dictionary<string, int>();
                char[] separatorLines = { '\n' };
                char[] separatorColomns = { ';','\t' };
                string[] lines = csvFile.text.Split(separatorLines);
                for(int i = 0; i < lines.Length - 2; i++)
                {
                    string[] columns = lines[i + 1].Split(separatorColomns);
                    if (values == null)
                    {
                        // Sized once, from the line count and the first data row's column count.
                        values = new string[lines.Length - 1, columns.Length];
                    }
                    // The first column is the key and maps to its row index; a repeated key makes
                    // Add throw.
                    strings.Add(columns[0], i);
                    for(int j = 0; j < languages.Length && j < columns.Length; j++)
                    {
                        values[i, j] = columns[j];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key itself when either the key or the language is missing from the table.
        /// </summary>
        public string GetString(string key, SystemLanguage lang)
        {
            if (!strings.ContainsKey(key))
            {
                return key;
            }
            if (!langsInt.ContainsKey(lang))
            {
                return key;
            }
            return values[strings[key], langsInt[lang]];
        }
    }

    public LanguageType languageType;
    public SystemLanguage definedLanguage = SystemLanguage.English;

    Dictionary<string, LocalizationNode> nodesDict;
    public static Localization Instance;
    public LocalizationNode[] localizationNodes;


    /// <summary>
    /// Each node is processed in the array before it is stored, because nodesDict receives a copy
    /// of the struct; a repeated node name makes Add throw.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        print(LocalizationBase.ZalsaRix.ToString());
        nodesDict = new Dictionary<string, LocalizationNode>();
        for(int i = 0; i < localizationNodes.Length; i++)
        {
            localizationNodes[i].ProcessNode();
            nodesDict.Add(localizationNodes[i].name, localizationNodes[i]);
        }
        Instance = this;
    }

    /// <summary>
    /// An unknown node name makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public string GetString(string localizationName, string key)
    {
        if(languageType == LanguageType.systemLanguage)
        {
            return nodesDict[localizationName].GetString(key, Application.systemLanguage);
        }
        else
        {
            return nodesDict[localizationName].GetString(key, definedLanguage);
        }
    }

    public void ReLocalizeAll()
    {
        LocalizeUItext[] localizeTexts = FindObjectsOfType<LocalizeUItext>();
        for (int i = 0; i < localizeTexts.Length;i++)
        {
            localizeTexts[i].LocalizeProcess();
        }
    }

    SystemLanguage[] testLanguages = { SystemLanguage.English, SystemLanguage.Russian, SystemLanguage.Korean };
    int numTestLanguage = 0;

    /// <summary>
    /// In the editor, Left Ctrl cycles system language, English, Russian and Korean, relocalizing
    /// each time. Trace: from Korean the index becomes 3, wraps to 0 and switches back to the
    /// system language.
    /// </summary>
    void Update()
    {
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                if (languageType == LanguageType.definedLanguage)
                {
                    numTestLanguage++;
                    if (numTestLanguage >= testLanguages.Length)
                    {
                        numTestLanguage = 0;
                        definedLanguage = testLanguages[numTestLanguage];
                        languageType = LanguageType.systemLanguage;
                        print("Language=" + Application.systemLanguage);
                        ReLocalizeAll();
                    }
                    else
                    {
                        definedLanguage = testLanguages[numTestLanguage];
                        print("Language=" + definedLanguage);
                        ReLocalizeAll();
                    }
                }
                else
                {
                    numTestLanguage = 0;
                    definedLanguage = testLanguages[numTestLanguage];
                    languageType = LanguageType.definedLanguage;
                    ReLocalizeAll();
                    print("Language=" + definedLanguage);
                }
            }
        }
    }
}
