/*
 * A serializable pair of a text and its language, readable only from code. LocalizedStringBundle
 * searches these by Language to pick the text it shows.
 */
using System;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// One text in one language, an entry of a LocalizedStringBundle.
    /// </summary>
    [Serializable]
    public class LocalizedString
    {
        [SerializeField]
        private string value;

        [SerializeField]
        private SystemLanguage language;

        public LocalizedString(string value, SystemLanguage language)
        {
            this.value = value;
            this.language = language;
        }

        public string Value
        {
            get { return value; }
        }

        public SystemLanguage Language
        {
            get { return language; }
        }
    }
}
