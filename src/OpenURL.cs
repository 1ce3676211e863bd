/*
 * Opens the configured URL with Application.OpenURL every time the owning state is entered.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("URL/Open url")]
public class OpenURL : Action, IOnEnterHandler
{
    [SerializeField]
    private string url;

    public void OnEnter(Transition transition)
    {
        Application.OpenURL(url);
    }
}
