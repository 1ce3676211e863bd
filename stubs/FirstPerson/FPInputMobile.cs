// Stand-in for the first-person package's touch input: it keeps whether gameplay input is allowed
// and the look sensitivity, stops gameplay input when the player dies, and tells OnDefaultState
// when its last state is switched off.
using System;
using UnityEngine;

public class FPInputMobile : FPComponent
{
    [SerializeField]
    Vector2 mouseLookSensitivity = new Vector2(5f, 5f);

    public bool AllowGameplayInput { get; set; } = true;

    public Vector2 MouseLookSensitivity
    {
        get { return mouseLookSensitivity; }
        set { mouseLookSensitivity = value; }
    }

    public Action OnDefaultState { get; set; }

    void Awake()
    {
        FPPlayerEventHandler handler = EventHandler;
        if (handler != null)
            handler.Dead.StartCallbacks += () => AllowGameplayInput = false;
    }

    public override void SetState(string state, bool enabled = true, bool recursive = false, bool includeDisabled = false)
    {
        bool wasDefault = !AnyState;
        base.SetState(state, enabled, recursive, includeDisabled);
        if (!wasDefault && !AnyState)
            OnDefaultState?.Invoke();
    }

    public override void ResetState()
    {
        base.ResetState();
        OnDefaultState?.Invoke();
    }
}
