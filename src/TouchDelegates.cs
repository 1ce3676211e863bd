/*
 * Declares delegate shapes for global callbacks and touch input. They cover void and returning
 * callbacks with zero to three arguments, plus handlers for touch buttons, raw axes and control
 * changes, and a struct holding a finger id, its position and its movement delta.
 */
using UnityEngine;

public delegate void eg_GlobalCallback();
/// <summary>
/// The return type parameter comes last, as with Func.
/// </summary>
public delegate R eg_GlobalCallbackReturn<R>();
public delegate R eg_GlobalCallbackReturn<T, R>(T arg1);
public delegate R eg_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);
public delegate R eg_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);
public delegate void eg_GlobalCallback<T>(T arg1);
public delegate void eg_GlobalCallback<T, U>(T arg1, U arg2);
public delegate void eg_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);
public delegate float eg_RawAxisEventHandler(string id);

public struct eg_Touch
{
    public int FingerID;
    public Vector2 Position;
    public Vector2 DeltaPosition;
}

/// <summary>
/// hold defaults to false, so invoking with only an action passes false.
/// </summary>
public delegate bool eg_TouchButtonActionEventHandler(string action, bool hold = false);
public delegate void eg_TouchButtonEventBinding();
public delegate void eg_TouchChangedEventBinding(UIControl control);
public delegate void eg_TouchesEventHandler(eg_Touch touch);
