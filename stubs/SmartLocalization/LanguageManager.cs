// Stand-in for SmartLocalization's LanguageManager, SmartCultureInfo and ChangeLanguageEventHandler (a stand-in,
// not the library). The language tables are plain UTF-8 text files shipped with the game:
//   <folder of the running assembly>/Localization/<language code>.txt
// one "key=value" entry per line (split at the first '='); empty lines and lines starting with '#' are skipped.
// A value keeps a literal backslash-n as two characters; the game turns it into a line break itself.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager
    {
        private const string DefaultLanguageCode = "en";

        private static LanguageManager instance;

        private Dictionary<string, string> textTable = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        static LanguageManager()
        {
            // EngineLoop.Reset starts again from a fresh manager with English loaded.
            EngineLoop.Resetting += () => instance = null;
        }

        /// <summary>
        /// Created on first use with English loaded, so a culture is always there.
        /// </summary>
        public static LanguageManager Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new LanguageManager();
                    instance.CurrentlyLoadedCulture = new SmartCultureInfo(DefaultLanguageCode);
                    Dictionary<string, string> table = ReadTable(DefaultLanguageCode);
                    if (null != table)
                    {
                        instance.textTable = table;
                    }
                }
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>
        /// The manager is not a scene object here, so it always survives scene loads.
        /// </summary>
        public static void SetDontDestroyOnLoad()
        {
        }

        /// <summary>
        /// Loads the table for the code and raises OnChangeLanguage. A code with no table is refused with an
        /// error and the current language stays.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            Dictionary<string, string> table = ReadTable(languageCode);
            if (null == table)
            {
                Debug.LogError("SmartLocalization: no language table for \"" + languageCode + "\"");
                return;
            }
            textTable = table;
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            if (null != OnChangeLanguage)
            {
                OnChangeLanguage(this);
            }
        }

        /// <summary>
        /// The loaded language's text for the key; an empty string when the key is not in the table
        /// (callers use the result without a null check).
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            if (null != key && textTable.TryGetValue(key, out text))
            {
                return text;
            }
            return string.Empty;
        }

        private static Dictionary<string, string> ReadTable(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return null;
            }
            string path = Path.Combine(AppContext.BaseDirectory, "Localization", languageCode + ".txt");
            if (!File.Exists(path))
            {
                return null;
            }
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (0 == line.Length || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    continue;
                }
                table[line.Substring(0, split)] = line.Substring(split + 1);
            }
            return table;
        }
    }
}
