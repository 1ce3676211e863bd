/*
 * Shows the configured sprite on the shared image displayer when the owning state is entered.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Set image")]
public class SetImage : Action, IOnEnterHandler
{
    [SerializeField]
    private Sprite image;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        ImagesDisplayer.Displayer.ShowImage(image);
    }
}
