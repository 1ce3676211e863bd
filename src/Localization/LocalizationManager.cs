using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Localization
{
    /// <summary>
    /// Holds the chosen language (kept in PlayerPrefs) and the texts looked up by key. The texts
    /// come from the "Localization" text asset in Resources: a header line "Key", then one column
    /// per language named as in SystemLanguage, then one line per key, tab separated; "\n" in a
    /// text stands for a line break and lines starting with '#' are comments.
    /// </summary>
    public static class LocalizationManager
    {
        public static readonly SystemLanguage DefaultLanguage = SystemLanguage.English;

        public static readonly string TextsPath = "Localization";

        private static readonly string languagePrefName = "Language";

        /// <summary>
        /// Raised after CurrentLanguage changes to another language.
        /// </summary>
        public static readonly UnityEvent OnLanguageChanged = new UnityEvent();

        private static TextAsset loadedAsset;

        private static readonly Dictionary<string, Dictionary<SystemLanguage, string>> texts = new Dictionary<string, Dictionary<SystemLanguage, string>>();

        public static SystemLanguage CurrentLanguage
        {
            get
            {
                return (SystemLanguage)PlayerPrefs.GetInt(languagePrefName, (int)DefaultLanguage);
            }
            set
            {
                if (value == CurrentLanguage)
                {
                    return;
                }
                PlayerPrefs.SetInt(languagePrefName, (int)value);
                PlayerPrefs.Save();
                OnLanguageChanged.Invoke();
            }
        }

        /// <summary>
        /// The text of key in language (Unknown means the current one), falling back to the
        /// default language. A key with no text at all gives the key itself, or null when
        /// returnKeyIfMissing is false.
        /// </summary>
        public static string GetLocalized(string key, SystemLanguage language = SystemLanguage.Unknown, bool returnKeyIfMissing = true)
        {
            if (string.IsNullOrEmpty(key))
            {
                return returnKeyIfMissing ? key : null;
            }
            if (language == SystemLanguage.Unknown)
            {
                language = CurrentLanguage;
            }
            LoadTexts();
            Dictionary<SystemLanguage, string> variants;
            string text;
            if (texts.TryGetValue(key, out variants)
                && (variants.TryGetValue(language, out text) || variants.TryGetValue(DefaultLanguage, out text)))
            {
                return text;
            }
            return returnKeyIfMissing ? key : null;
        }

        /// <summary>
        /// Reads the texts again whenever Resources hands out another asset, e.g. after a new
        /// scene set was registered.
        /// </summary>
        private static void LoadTexts()
        {
            TextAsset asset = Resources.Load<TextAsset>(TextsPath);
            if (asset == loadedAsset)
            {
                return;
            }
            loadedAsset = asset;
            texts.Clear();
            if (asset == null)
            {
                Debug.LogWarning("No localization texts at Resources/" + TextsPath);
                return;
            }
            string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
            SystemLanguage[] columns = null;
            foreach (string line in lines)
            {
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                string[] cells = line.Split('\t');
                if (columns == null)
                {
                    columns = new SystemLanguage[cells.Length];
                    for (int i = 1; i < cells.Length; i++)
                    {
                        columns[i] = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), cells[i].Trim());
                    }
                    continue;
                }
                var variants = new Dictionary<SystemLanguage, string>();
                for (int i = 1; i < cells.Length && i < columns.Length; i++)
                {
                    if (cells[i].Length > 0)
                    {
                        variants[columns[i]] = cells[i].Replace("\\n", "\n");
                    }
                }
                texts[cells[0]] = variants;
            }
        }
    }
}
