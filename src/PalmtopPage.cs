using System;
using UnityEngine;

/// <summary>
/// One page of the palmtop; shown or hidden by the palmtop, telling onStateChanged each time.
/// </summary>
public class PalmtopPage : MonoBehaviour
{
    public event Action<bool> onStateChanged;

    public void SetState(bool open)
    {
        // The page is activated first, so its own components have woken up and subscribed when
        // they hear of it.
        gameObject.SetActive(open);
        if (onStateChanged != null)
        {
            onStateChanged(open);
        }
    }
}
