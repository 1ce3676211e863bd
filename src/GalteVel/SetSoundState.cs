/*
 * Passes an on/off state to the AudioMixedController singleton when the action is entered.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Sound/Set sound state")]
    public class SetSoundState : Action, IOnEnterHandler
    {
        [SerializeField]
        bool state = true;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            AudioMixedController.Instance.SetState(state);
        }
    }
}
