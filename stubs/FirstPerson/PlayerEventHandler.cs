// Stand-in for the first-person package's player event handler: the values, messages and
// activities through which the player's components talk; SetState switches a state on them all.
using System.Collections.Generic;
using UnityEngine;

public class PlayerEventHandler : MonoBehaviour
{
    /// <summary>The look angles (pitch, yaw); the camera serves and takes them.</summary>
    public FPValue<Vector2> Rotation = new FPValue<Vector2>();

    public void SetState(string state, bool enabled = true, bool recursive = false, bool includeDisabled = false)
    {
        FPComponent[] components = recursive ? GetComponentsInChildren<FPComponent>(includeDisabled) : GetComponents<FPComponent>();
        foreach (FPComponent component in components)
        {
            if (includeDisabled || component.enabled)
                component.SetState(state, enabled);
        }
    }
}
