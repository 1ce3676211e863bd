/*
 * Gives an NPC a new anchor for its wander behaviour. The NPC's PeacefulBehaviour is reached
 * through BaseScript and the NPC's target. The NPC comes from the referenced object or, when that
 * resolves to nothing, from the state machine owner.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Set new wander anchor")]
    public class SetNewWanderAnchor : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        SceneObjectReference anchor;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            TacticalAI.PeacefulBehaviour character = null;
            if (npc.Object == null)
            {
                character = Owner.StateMachineOwner.GameObject.GetComponent<TacticalAI.BaseScript>().NPC.Target.GetComponent<TacticalAI.PeacefulBehaviour>();
            }
            else
            {
                NPC npcController = npc.Object.GetComponent<TacticalAI.BaseScript>().NPC;
                if (npcController)
                {
                   character = npcController.Target.GetComponent<TacticalAI.PeacefulBehaviour>();
                }
            }
            if (character == null)
            {
                Debug.LogError("Character not found. Can't change behaviour");
                return;
            }
            // The Wander entry is cast to WanderBehaviour, and the anchor's scene reference itself
            // is passed, not a resolved object.
            var wander = character.GetBehaviour(TacticalAI.PeacefulBehaviour.BehaviourType.Wander) as TacticalAI.WanderBehaviour;
            wander.SetNewWanterTarget(anchor);
        }
    }
}
