// Stand-in for the first-person package's activity with an argument (WearWeapon: the weapon cell).
using System;

/// <summary>An activity that carries an argument (WearWeapon: the cell of the weapon to wear).</summary>
public class FPActivity<T>
{
    public event Func<T, bool> StartConditions;
    public event Func<T, bool> StopConditions;
    public event Action<T> StartCallbacks;
    public event Action<T> StopCallbacks;

    public bool Active { get; set; }

    public T Argument { get; private set; }

    static bool Agree(Func<T, bool> conditions, T argument)
    {
        if (conditions == null)
            return true;
        foreach (Func<T, bool> condition in conditions.GetInvocationList())
        {
            if (!condition(argument))
                return false;
        }
        return true;
    }

    public bool TryStart(T argument, bool startIfAllowed = true)
    {
        if (Active || !Agree(StartConditions, argument))
            return false;
        if (startIfAllowed)
        {
            Active = true;
            Argument = argument;
            StartCallbacks?.Invoke(argument);
        }
        return true;
    }

    public bool TryStop(T argument, bool stopIfAllowed = true)
    {
        if (!Active || !Agree(StopConditions, argument))
            return false;
        if (stopIfAllowed)
        {
            Active = false;
            StopCallbacks?.Invoke(argument);
        }
        return true;
    }
}
