using UnityEngine;

/// <summary>
/// Shows or hides a window without deactivating its GameObject, so its scripts keep receiving
/// events: a hidden window is transparent and lets touches through.
/// </summary>
public static class Disabler
{
    public static void SetState(GameObject target, bool state)
    {
        var group = target.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = target.AddComponent<CanvasGroup>();
        }

        group.alpha = state ? 1f : 0f;
        group.interactable = state;
        group.blocksRaycasts = state;
    }
}
