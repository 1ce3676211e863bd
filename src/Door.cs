using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A door that may be locked. Open unlocks and opens it (a Lock's onSuccess calls it once the key
/// fits); State is true while it stands open.
/// </summary>
public class Door : MonoBehaviour
{
    [SerializeField]
    private bool locked;

    [SerializeField]
    private UnityEvent onOpen = new UnityEvent();

    public bool IsLocked => locked;

    public bool State { get; private set; }

    public bool IsOpen => State;

    public void Open()
    {
        locked = false;
        if (State)
        {
            return;
        }

        State = true;
        onOpen.Invoke();
    }
}
