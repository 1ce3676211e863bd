/*
 * Becomes true once the image displayer reports a skip press while the owning state is active.
 * Entering clears the flag and subscribes, and exiting unsubscribes, so presses after exit are not
 * recorded.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Is skip pushed")]
public class IsSkipPushed : Condition, IOnEnterHandler, IOnExitHandler
{
    private bool pushed;
    public override bool IsSatisfied { get { return pushed; } }

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        pushed = false;
        ImagesDisplayer.Displayer.OnSkipPushed += OnPushed;
    }

    void IOnExitHandler.OnExit(Transition transition)
    {
        ImagesDisplayer.Displayer.OnSkipPushed -= OnPushed;
    }

    private void OnPushed()
    {
        pushed = true;
    }
}
