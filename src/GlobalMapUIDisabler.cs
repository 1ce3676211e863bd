/*
 * Dims this UI and blocks its input while the global map is shown, and restores it on exit.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class GlobalMapUIDisabler : MonoBehaviour
{
    [SerializeField]
    private float disabledAlpha;

    private void OnEnable()
    {
        // Sets the current state on enable, because the enter and exit events may have fired while
        // this component was disabled.
        SetState(!GlobalMapController.IsGlobalMapLevel);

        EventManager.Instance.OnEnterToGlobalMap += OnEnterToGlobalMap;
        EventManager.Instance.OnExitFromGlobalMap += OnExitFromGlobalMap;
    }

    private void OnDisable()
    {
        EventManager.Instance.OnEnterToGlobalMap -= OnEnterToGlobalMap;
        EventManager.Instance.OnExitFromGlobalMap -= OnExitFromGlobalMap;
    }

    private void OnEnterToGlobalMap()
    {
        SetState(false);
    }

    private void SetState(bool state)
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        // Full opacity when active; otherwise the serialized disabledAlpha.
        canvasGroup.alpha = state ? 1 : disabledAlpha;
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;
    }

    private void OnExitFromGlobalMap()
    {
        SetState(true);
    }
}
