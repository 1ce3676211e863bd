/*
 * On pointer down, creates a new save/load window from the prefab and passes true to Init when
 * isSaveButton is off. A new instance is created on every press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A component that handles save/load window opening
/// </summary>
public class CloudSaveButton : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private bool isSaveButton;
    [SerializeField] private bool mainMenuButton;
    [SerializeField] private Localization.LocalizedStringBundle loadTitle, saveTitle;
    [SerializeField] private CloudSaveLoadWindow saveLoadWindowPrefab;

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        GameObject window = Instantiate(saveLoadWindowPrefab.gameObject);
        window.GetComponent<CloudSaveLoadWindow>().Init(!isSaveButton);
    }
}
