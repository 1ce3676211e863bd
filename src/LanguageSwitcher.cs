/*
 * Sets the global localization language to the language chosen in the Inspector whenever Switch is
 * called.
 */
using UnityEngine;
using Localization;

public class LanguageSwitcher : MonoBehaviour
{
    [SerializeField] private SystemLanguage language;

    public void Switch()
    {
        LocalizationManager.CurrentLanguage = language;
    }
}
