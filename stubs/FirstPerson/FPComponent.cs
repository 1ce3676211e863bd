// Stand-in for the first-person package's component base: named states ("Zoom", "Freeze",
// "Stuck", "Dead"...) that are switched on and off and asked about.
using System.Collections.Generic;
using UnityEngine;

public class FPComponent : MonoBehaviour
{
    readonly HashSet<string> states = new HashSet<string>();

    protected FPPlayerEventHandler EventHandler => GetComponentInParent<FPPlayerEventHandler>();

    public virtual void SetState(string state, bool enabled = true, bool recursive = false, bool includeDisabled = false)
    {
        if (enabled)
            states.Add(state);
        else
            states.Remove(state);
        if (recursive)
        {
            foreach (FPComponent child in GetComponentsInChildren<FPComponent>(includeDisabled))
            {
                if (child != this)
                    child.SetState(state, enabled);
            }
        }
    }

    public bool StateEnabled(string state)
    {
        return states.Contains(state);
    }

    /// <summary>Back to the default state: every state off.</summary>
    public virtual void ResetState()
    {
        states.Clear();
    }

    protected bool AnyState => states.Count > 0;
}
