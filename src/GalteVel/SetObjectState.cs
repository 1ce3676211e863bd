/*
 * Forwards a key and an on/off state to EnablableObject.SetObjectState when the action is entered.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Quest system/Objects/Set object state")]
    public class SetObjectState : Action, IOnEnterHandler
    {
        [SerializeField]
        string key;

        [SerializeField]
        bool state = true;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            EnablableObject.SetObjectState(key, state);
        }
    }
}
