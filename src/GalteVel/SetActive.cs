/*
 * On state entry, activates or deactivates target's GameObject according to state.BoolValue. A
 * missing target, object or state logs an error and changes nothing.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Objects/State/SetActive")]
    public class SetActive : Action, IOnEnterHandler
    {
        [Reference]
        [SerializeField]
        GameObjectVariable target;

        [SerializeField]
        BoolVariable state;

        public void OnEnter(Transition transition)
        {
            if (target == null || target.GameObject == null || state == null)
            {
                Debug.LogError("Not set state or game object to activate/deactivate");
                return;
            }

            target.GameObject.SetActive(state.BoolValue);
        }
    }
}
