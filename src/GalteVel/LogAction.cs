/*
 * On state entry, writes valueToPrint to the Unity console with Debug.Log, even when it is unset.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Debug/Log")]
    public class LogAction : Action, IOnEnterHandler
    {
        [SerializeField]
        Variable valueToPrint;

        public void OnEnter(Transition transition)
        {
            Debug.Log(valueToPrint);
        }
    }
}
