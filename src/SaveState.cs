/*
 * On entering the state, tells the IStateChangeListener on the state machine owner's GameObject
 * that this machine reached the state named stateName. If there is no such listener, it logs an
 * error and reports nothing.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Save/Save state")]
public class SaveState : Action, IOnEnterHandler
{
    [SerializeField]
    private string stateName;

    public string StateName { get { return stateName; } }

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        var listener = Owner.StateMachineOwner.GameObject.GetComponent<IStateChangeListener>();
        if(listener == null)
        {
            Debug.LogError("There are no listener to save state change!", Owner.StateMachineOwner.GameObject);
            return;
        }

        listener.OnStateUpdated(Owner, stateName);
    }
}
