/*
 * On state entry, sets the active state of the scene object referenced by target to the serialized
 * bool; if no object resolves, it logs an error instead.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Objects/State/Set object active")]
    public class SetObjectActive : Action, IOnEnterHandler
    {
        [SerializeField]
        [Reference]
        SceneObjectReference target;

        [SerializeField]
        bool state;

        public void OnEnter(Transition transition)
        {
            if (target.Object == null)
            {
                Debug.LogError("Not set state or game object to activate/deactivate");
                return;
            }

            target.Object.SetActive(state);
        }
    }
}
