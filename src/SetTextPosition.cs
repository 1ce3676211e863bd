/*
 * On entering the state, moves the image displayer's text to a configured rectangle, which
 * defaults to position 0,0 with size 1600 by 200.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Set text position")]
public class SetTextPosition : Action, IOnEnterHandler
{
    [SerializeField]
    private Rect position = new Rect(new Vector2(0.0f, 0.0f), new Vector2(1600.0f, 200.0f));

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        ImagesDisplayer.Displayer.SetPosition(position);
    }
}
