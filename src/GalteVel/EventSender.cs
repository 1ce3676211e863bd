/*
 * Component whose SendEvent passes its serialized event name, with a null argument, to
 * StateMachine.InvokeEventGlobal.
 */
using UnityEngine;

namespace GalteVel
{
    public class EventSender : MonoBehaviour
    {
        [SerializeField]
        string eventName;

        public void SendEvent()
        {
            StateMachine.InvokeEventGlobal(eventName, null);
        }
    }
}
