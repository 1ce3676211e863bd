using System.Collections.Generic;
using UnityEngine;
using GalteVel;
using Localization;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// A text said in a dialogue, kept once per language. Localized gives the current language's
    /// text, else the default language's, else the first one.
    /// </summary>
    [MenuLocation("Dialogue system/Text statement")]
    public class DialogueTextStatement : DialogueStatement
    {
        [SerializeField]
        private List<LocalizedString> localizations = new List<LocalizedString>();

        public string Localized
        {
            get
            {
                return new LocalizedStringBundle(localizations.ToArray());
            }
        }

        public void SetLocalization(string value, SystemLanguage language)
        {
            int index = localizations.FindIndex(x => x.Language == language);
            if (index == -1)
            {
                localizations.Add(new LocalizedString(value, language));
            }
            else
            {
                localizations[index] = new LocalizedString(value, language);
            }
        }

        /// <summary>
        /// Drops the texts of languages the statements group no longer has and adds an empty text
        /// for each language it gained. A statement outside any statements group keeps its texts.
        /// </summary>
        public override void EqualizeLocalizationsWithParentGroup()
        {
            DialogueStatementsGroup group = Owner ? Owner.Find<DialogueStatementsGroup>(x => x.Contains(this, false)) : null;
            if (group == null)
            {
                return;
            }
            localizations.RemoveAll(x => !group.HasLocalization(x.Language));
            for (int i = 0; i < group.LocalizationsCount; i++)
            {
                SystemLanguage language = group.GetLocalization(i);
                if (!localizations.Exists(x => x.Language == language))
                {
                    localizations.Add(new LocalizedString(string.Empty, language));
                }
            }
        }
    }
}
