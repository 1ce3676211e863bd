/*
 * Switches whether this object's CanvasGroup accepts input, following the event manager's
 * top-panel state.
 */
using UnityEngine;

public class ToPanel : MonoBehaviour
{
    private CanvasGroup group;
    #region LIFECYCLE

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
        EventManager.Instance.OnTopPanelStateChanged += OnTopPanelChanged;
    }

    private void OnDestroy()
    {
        // The event manager may already be gone during teardown, so the unsubscribe checks for it
        // first.
        if (EventManager.Instance != null)
            EventManager.Instance.OnTopPanelStateChanged -= OnTopPanelChanged;
    }
    #endregion

    private void OnTopPanelChanged(bool state)
    {
        group.interactable = state;
    }

}
