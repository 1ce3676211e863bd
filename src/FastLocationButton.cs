/*
 * Fills one fast-travel button with an entry point's localized name and image; without a
 * TextLocalizator in the children, the image is left unset too.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastLocationButton : MonoBehaviour
{
    [SerializeField]
    private RawImage image;

    public void Init(GlobalMapEntryPoint entry)
    {
        var label = GetComponentInChildren<Localization.TextLocalizator>();
        if (!label)
        {
            return;
        }

        label.LocalizedString = entry.PointName;

        image.texture = entry.Image;
    }
}
