/*
 * Sets the runOnAlert flag directly on an NPC's BaseScript, using the referenced object or, if it
 * resolves to nothing, the state machine owner. A missing BaseScript logs an error and changes
 * nothing.
 */
using UnityEngine;
using TacticalAI;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Set Run On Alert State")]
    public class SetRunOnAlertState : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        bool state;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            GameObject npcGo = npc.Object;
            if (npcGo == null)
            {
                npcGo = Owner.StateMachineOwner.GameObject;
            }

            BaseScript baseScript = npcGo.GetComponent<BaseScript>();
            if (baseScript == null)
            {
                Debug.LogError("There are no BaseScript");
                return;
            }
            baseScript.runOnAlert = state;
        }
    }
}
