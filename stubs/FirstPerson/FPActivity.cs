// Stand-in for the first-person package's activity (an action of the player such as Run, Zoom or
// Dead): it starts only when every start condition agrees, stops only when every stop condition
// agrees, calls its callbacks and keeps whether it is active.
using System;
using UnityEngine;

public class FPActivity
{
    public event Func<bool> StartConditions;
    public event Func<bool> StopConditions;
    public event Action StartCallbacks;
    public event Action StopCallbacks;
    public event Action FailStartCallbacks;

    // Time at which a delayed Stop takes effect (counted by the event handler's Update), or -1.
    float stopTime = -1f;

    /// <summary>Set directly by code that runs the action itself (a weapon's reload); no callback runs.</summary>
    public bool Active { get; set; }

    static bool Agree(Func<bool> conditions)
    {
        if (conditions == null)
            return true;
        foreach (Func<bool> condition in conditions.GetInvocationList())
        {
            if (!condition())
                return false;
        }
        return true;
    }

    /// <summary>Checks the start conditions; refused, the fail callbacks run. Allowed, it starts if startIfAllowed.</summary>
    public bool TryStart(bool startIfAllowed = true)
    {
        if (Active)
            return false;
        if (!Agree(StartConditions))
        {
            FailStartCallbacks?.Invoke();
            return false;
        }
        if (startIfAllowed)
            Start();
        return true;
    }

    /// <summary>Checks the stop conditions; allowed, it stops if stopIfAllowed.</summary>
    public bool TryStop(bool stopIfAllowed = true)
    {
        if (!Active || !Agree(StopConditions))
            return false;
        if (stopIfAllowed)
            Stop();
        return true;
    }

    /// <summary>Starts without asking the conditions.</summary>
    public void Start()
    {
        if (Active)
            return;
        Active = true;
        stopTime = -1f;
        StartCallbacks?.Invoke();
    }

    /// <summary>Stops without asking the conditions, now or after delay seconds.</summary>
    public void Stop(float delay = 0f)
    {
        if (delay > 0f)
        {
            stopTime = Time.time + delay;
            return;
        }
        stopTime = -1f;
        if (!Active)
            return;
        Active = false;
        StopCallbacks?.Invoke();
    }

    internal void Update()
    {
        if (stopTime >= 0f && Time.time >= stopTime)
            Stop();
    }
}
