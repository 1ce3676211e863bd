using System;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// The same text in several languages. Used as a string it gives the text of the current
    /// language, else the default language's, else the first one it has, else an empty string.
    /// </summary>
    [Serializable]
    public class LocalizedStringBundle
    {
        [SerializeField]
        private LocalizedString[] strings;

        public LocalizedStringBundle()
        {
            strings = new LocalizedString[0];
        }

        public LocalizedStringBundle(LocalizedString[] strings)
        {
            this.strings = strings ?? new LocalizedString[0];
        }

        public int StringsCount
        {
            get { return strings == null ? 0 : strings.Length; }
        }

        public LocalizedString GetString(int index)
        {
            return strings[index];
        }

        private string Find(SystemLanguage language)
        {
            for (int i = 0; i < StringsCount; i++)
            {
                if (strings[i] != null && strings[i].Language == language)
                {
                    return strings[i].Value;
                }
            }
            return null;
        }

        public override string ToString()
        {
            string text = Find(LocalizationManager.CurrentLanguage) ?? Find(LocalizationManager.DefaultLanguage);
            if (text == null && StringsCount > 0 && strings[0] != null)
            {
                text = strings[0].Value;
            }
            return text ?? string.Empty;
        }

        public static implicit operator string(LocalizedStringBundle bundle)
        {
            return bundle == null ? null : bundle.ToString();
        }
    }
}
