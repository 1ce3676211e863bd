/*
 * Switches an NPC's peaceful behaviour mode when a state machine transition enters this action.
 * The NPC comes from the scene reference, or from the object owning the state machine when the
 * reference resolves to nothing. The mode is then set on the PeacefulBehaviour found on the NPC's
 * target.
 */
using TacticalAI;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Change behaviour")]
    public class ChangeBehaviour : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        PeacefulBehaviour.BehaviourType type;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            PeacefulBehaviour behaviour = null;
            // On the owner fallback, BaseScript and NPC are taken as present. A referenced object
            // without BaseScript ends the action silently, while a missing NPC or behaviour
            // reaches the error below.
            if (npc.Object == null)
            {
                behaviour = Owner.StateMachineOwner.GameObject.GetComponent<BaseScript>().NPC.Target.GetComponent<PeacefulBehaviour>();
            }
            else
            {
                var baseScript = npc.Object.GetComponent<BaseScript>();
                if (baseScript == null) return;

                NPC npcScript = baseScript.NPC;
                if (npcScript)
                {
                    behaviour = npcScript.Target.GetComponent<PeacefulBehaviour>();
                }
            }

            if (behaviour == null)
            {
                Debug.LogError("Character not found. Can't change behaviour");
                return;
            }
            behaviour.TypeOfBehaviour = type;
        }
    }
}
