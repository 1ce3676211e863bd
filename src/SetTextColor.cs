/*
 * Applies the configured color to the image displayer's text when the owning state is entered.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Set text color")]
public class SetTextColor : Action, IOnEnterHandler
{
    [SerializeField]
    private Color color;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        ImagesDisplayer.Displayer.SetTextColor(color);
    }
}
