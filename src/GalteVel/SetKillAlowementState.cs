/*
 * Sets whether an NPC may be killed by writing the flag on its target's HealthScript. The NPC is
 * the referenced object or, if that resolves to nothing, the state machine owner. A missing NPC or
 * HealthScript logs an error and changes nothing.
 */
using UnityEngine;
using TacticalAI;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Set Kill Alowement State")]
    public class SetKillAlowementState : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        bool state;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            GameObject npcGo = npc.Object;
            if(npcGo == null)
            {
                npcGo = Owner.StateMachineOwner.GameObject;
            }

            NPC targetNpc = npcGo.GetComponent<BaseScript>().NPC;
            if(targetNpc == null)
            {
                Debug.LogError("There are no NPC");
                return;
            }
            var behaviour = targetNpc.Target.GetComponent<HealthScript>();
            if (!behaviour)
            {
                Debug.LogError("There are no behaviour");
                return;
            }
            behaviour.isAllowedToBeKilled = state;
        }
    }
}
