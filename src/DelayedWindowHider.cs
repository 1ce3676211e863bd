using UnityEngine;
using UnityEngine.Events;
using GalteVelDialogueSystem;

// Use it with narrator message window to make it short living
// (So message will be hide after short time)
public class DelayedWindowHider : MonoBehaviour
{
    [SerializeField] private bool clearOnHide = true;
    [SerializeField] private float delay = 3;

    void Start()
    {
        this.GetComponent<DialogueWindow>().OnShow.AddListener(this.OnShow);
    }

    void OnShow()
    {
        // Reshowing restarts the countdown, so only the latest message sets the hide time.
        CancelInvoke();
        Invoke("Hide", this.delay);
    }

    void Hide()
    {
        var _window = this.GetComponent<DialogueWindow>();
        _window.IsVisible = false;
        if (clearOnHide)
            _window.Clear();
    }
}
