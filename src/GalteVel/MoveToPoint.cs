/*
 * Sends an NPC walking or running to a scene point through its peaceful behaviour. The code checks
 * the NPC, the point, the NPC's target, the PeacefulBehaviour and its MoveToPoint behaviour in
 * turn. It then configures that behaviour and switches the NPC into move-to-point mode. An empty
 * NPC reference returns silently; any other gap logs an error.
 */
using UnityEngine;
using TacticalAI;
namespace GalteVel
{
    [MenuLocation("NPC/AI/Move to point")]
    public class MoveToPoint : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        SceneObjectReference target;

        [SerializeField]
        bool shouldRun;

        [SerializeField]
        bool keepRotation;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            GameObject npcGo = npc.Object;
            if (npcGo == null)
            {
                return;
            }

            NPC targetNpc = npcGo.GetComponent<BaseScript>().NPC;
            if (targetNpc == null)
            {
                Debug.LogError("There are no NPC");
                return;
            }
            if (target.Object == null)
            {
                Debug.LogError("There are no target");
                return;
            }
            if (targetNpc.Target == null)
            {
                Debug.LogError("NPC doesn't have a target", targetNpc.Target);
                return;
            }
            var behaviour = targetNpc.Target.GetComponent<PeacefulBehaviour>();
            if (!behaviour)
            {
                Debug.LogError("There are no behaviour");
                return;
            }
            var agent = behaviour.GetBehaviour(PeacefulBehaviour.BehaviourType.MoveToPoint) as TacticalAI.MoveToPoint;
            if(agent == null)
            {
                Debug.LogError("There are no move to point behaviour");
                return;
            }
            // The behaviour is configured before the mode switch, so it already holds the new
            // point when the mode becomes active.
            agent.KeepRotation = keepRotation;
            agent.ShouldRun = shouldRun;
            agent.Point = target;
            // Setting StayStill first means the final assignment always changes the mode from a
            // different value, even if the NPC was already in MoveToPoint.
            behaviour.TypeOfBehaviour = PeacefulBehaviour.BehaviourType.StayStill;
            behaviour.TypeOfBehaviour = PeacefulBehaviour.BehaviourType.MoveToPoint;
        }
    }
}
