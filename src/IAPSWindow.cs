/*
 * Tracks whether the purchase window is open; SetState switches camera rendering and the object
 * together with the flag. Awake starts the window closed and reinitializes the store manager.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IAPSWindow : MonoBehaviour
{
    [SerializeField]
    private IAPBoughtWindow boughtPanel;
    private bool isActive;

    public bool State => isActive;

    public IAPBoughtWindow BoughtPanel => boughtPanel;

    private void Awake()
    {
        SetState(false);
        IAPButton.IAPButtonStoreManager.Instance.Reinit();
    }

    public void SetState(bool state)
    {
        EventManager.Instance.SetCameraRenderingState(state);
        Disabler.SetState(gameObject, state);
        isActive = state;
    }
}
