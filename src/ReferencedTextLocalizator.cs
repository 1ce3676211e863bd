/*
 * Copies a localizer's localized string into the Text on this object every time it changes. The
 * listener is attached only while this component is enabled and while a localizer is assigned.
 * Without a Text component, changes are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReferencedTextLocalizator : MonoBehaviour
{
    [SerializeField] private Localization.TextLocalizator localizator;

    private void OnEnable()
    {
        if (localizator)
        {
            localizator.OnTextChanged.AddListener(OnTextLocalizatorChanged);
        }
    }

    private void OnDisable()
    {
        if (localizator)
        {
            localizator.OnTextChanged.RemoveListener(OnTextLocalizatorChanged);
        }
    }

    private void OnTextLocalizatorChanged(Localization.TextLocalizator inLocalizator)
    {
        Text label = GetComponent<Text>();
        if (label)
        {
            label.text = inLocalizator.LocalizedString;
        }
    }
}
