/*
 * Hides the first CanvasGroup on this object or its children while the main dialogue window is
 * visible. Start caches the group's original interactable and blocksRaycasts flags. Each Update
 * sets alpha to 0 and turns both flags off while the window shows, then restores alpha 1 and the
 * cached flags once it hides.
 */
using UnityEngine;
using GalteVelDialogueSystem;

public class MessageDisabler : MonoBehaviour
{
    private CanvasGroup group;

    private bool blocksRaycast;
    private bool interactible;

    private void Start()
    {
        group = GetComponentInChildren<CanvasGroup>();
        blocksRaycast = group.blocksRaycasts;
        interactible = group.interactable;
    }

    private void Update()
    {
        if (DialogueWindowsManager.Instance == null)
        {
            return;
        }

        MainDialogueWindow mainWindow = DialogueWindowsManager.Instance.GetDialogueWindow<MainDialogueWindow>();
        if(mainWindow == null)
        {
            return;
        }

        bool mainIsVisible = mainWindow.IsVisible;

        group.alpha = mainIsVisible ? 0 : 1;
        group.interactable = !mainIsVisible && interactible;
        group.blocksRaycasts = !mainIsVisible && blocksRaycast;
    }
}
