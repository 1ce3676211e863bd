/*
 * Redirects the point an NPC holds in its stay-still behaviour. It follows the referenced NPC to
 * its target's PeacefulBehaviour, takes the StayStill behaviour from it and assigns the new scene
 * reference. Each missing link logs an error and stops, except an empty NPC reference, which
 * returns without logging.
 */
using UnityEngine;
using TacticalAI;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Change stay still point")]
    public class ChangeStayStillPoint : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        SceneObjectReference target;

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
            var behaviour = targetNpc.Target.GetComponent<PeacefulBehaviour>();
            if (!behaviour)
            {
                Debug.LogError("There are no behaviour");
                return;
            }
            // The cast gives null if the StayStill entry is not a StayStill instance, and that
            // case is handled like a missing one.
            var agent = behaviour.GetBehaviour(PeacefulBehaviour.BehaviourType.StayStill) as StayStill;
            if (agent == null)
            {
                Debug.LogError("There are no move to point behaviour");
                return;
            }
            agent.Target = target;
        }
    }
}
