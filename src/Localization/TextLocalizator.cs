/*
 * While enabled, it listens to LocalizationManager.OnLanguageChanged. It rewrites the sibling Text
 * on enable, on each language change and whenever the bundle is replaced.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Localization
{
    /// <summary>
    /// Keeps the Text on its object showing its bundle in the current language, and tells
    /// OnTextChanged each time that text is set.
    /// </summary>
    public class TextLocalizator : MonoBehaviour
    {
        [Serializable]
        public class TextChangedEvent : UnityEvent<TextLocalizator>
        {
        }

        [SerializeField]
        private LocalizedStringBundle localizedString = new LocalizedStringBundle();

        [SerializeField]
        private TextChangedEvent onTextChanged = new TextChangedEvent();

        public TextChangedEvent OnTextChanged
        {
            get { return onTextChanged; }
        }

        public LocalizedStringBundle LocalizedString
        {
            get { return localizedString; }
            set
            {
                localizedString = value;
                UpdateText();
            }
        }

        private void OnEnable()
        {
            LocalizationManager.OnLanguageChanged.AddListener(UpdateText);
            // The immediate refresh catches any language change that happened while the component
            // was disabled.
            UpdateText();
        }

        private void OnDisable()
        {
            // Removing the listener stops a disabled or destroyed object from being called on
            // language changes.
            LocalizationManager.OnLanguageChanged.RemoveListener(UpdateText);
        }

        private void UpdateText()
        {
            Text text = GetComponent<Text>();
            if (text)
            {
                // The implicit string conversion picks the current language's text; a null bundle
                // sets the text to null.
                text.text = localizedString;
            }
            // The event fires even when there is no Text component to update.
            onTextChanged.Invoke(this);
        }
    }
}
