/*
 * Shows its localized text through UIManager each time Show is called.
 */
using UnityEngine;

public class PopupDisplayer : MonoBehaviour
{
    [SerializeField]
    private Localization.LocalizedStringBundle textToDisplay;

    public void Show()
    {
        UIManager.Instance.ShowText(textToDisplay);
    }
}
