/*
 * On entering the state, turns the shared image displayer on or off according to enable, which
 * defaults to on.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Set displayer state")]
public class SetImagesDisplayerState : Action, IOnEnterHandler
{
    [SerializeField]
    private bool enable = true;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        if (enable)
            ImagesDisplayer.Displayer.Enable();
        else
            ImagesDisplayer.Displayer.Disable();
    }
}
