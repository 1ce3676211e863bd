/*
 * Shows a window only until the player first hides it, remembering this through a PlayerPrefs key
 * named by id.
 */
using UnityEngine;
using UnityEngine.Events;

public class SingleTimeWindow : MonoBehaviour
{
    [SerializeField]
    private string id;
    [SerializeField]
    private bool isVisibleByDefault = true;
    [SerializeField]
    private CanvasGroup group;
    [SerializeField]
    private UnityEvent onWindowHidden;

    private void Start()
    {
        // Only the key's presence matters, and the stored 0 is never read. An already seen or
        // hidden-by-default window keeps the group state set in the scene.
        if (PlayerPrefs.HasKey(id))
        {
            return;
        }
        if (!isVisibleByDefault)
        {
            return;
        }

        Show();
    }

    public void Show()
    {
        group.alpha = 1f;
        group.blocksRaycasts = true;
    }

    private void MarkAsShown()
    {
        PlayerPrefs.SetInt(id, 0);
    }

    public void Hide()
    {
        group.alpha = 0f;
        group.blocksRaycasts = false;
        // Every Hide marks the window as seen, even after a manual Show.
        MarkAsShown();
        onWindowHidden.Invoke();
    }
}
