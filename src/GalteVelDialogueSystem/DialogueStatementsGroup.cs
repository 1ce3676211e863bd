/*
 * Group of text statements that owns the list of languages they are localized into. Adding or
 * removing a language, or creating a statement, makes each affected statement equalize its
 * localizations with that list.
 */
using System;
using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    [MenuLocation("Dialogue statements group")]
    public class DialogueStatementsGroup : Group
    {
        /// <summary>
        /// Serialized language list, English and Russian by default. Its order gives the indexes
        /// GetLocalization reads, and an out-of-range index throws from the list indexer.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<SystemLanguage> languages = new System.Collections.Generic.List<SystemLanguage>() { SystemLanguage.English, SystemLanguage.Russian };

        public int LocalizationsCount
        {
            get
            {
                return languages.Count;
            }
        }

        public SystemLanguage GetLocalization(int index)
        {
            return languages[index];
        }

        public override bool CanBeAdded(Type type)
        {
            // IsAssignableFrom already covers the exact type, so DialogueTextStatement and any
            // subtype are accepted.
            return type == typeof(DialogueTextStatement) ||
                typeof(DialogueTextStatement).IsAssignableFrom(type);
        }

        public void AddLanguage(SystemLanguage language)
        {
            // A duplicate language is ignored and triggers no statement update.
            if (languages.Contains(language))
            {
                return;
            }
            languages.Add(language);
            UpdateLocalizations();
        }

        public bool HasLocalization(SystemLanguage language)
        {
            return languages.Contains(language);
        }

        public void UpdateLocalizations()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                DialogueStatement statement = objects[i] as DialogueStatement;
                if (statement != null)
                {
                    statement.EqualizeLocalizationsWithParentGroup();
                }
            }
        }

        public void RemoveLanguage(SystemLanguage language)
        {
            if (languages.Remove(language))
            {
                UpdateLocalizations();
            }
        }

        public override StateMachineObject CreateSubObject(Type type)
        {
            DialogueStatement statement = base.CreateSubObject(type) as DialogueStatement;
            // Each new statement is brought in line with the current languages right after it is
            // created.
            statement.EqualizeLocalizationsWithParentGroup();
            return statement;
        }
    }
}
