/*
 * Moves an NPC into another faction by writing its target's team ID, then asks TeamsInfo to
 * recompute relations. The NPC is the referenced object or, if the reference resolves to nothing,
 * the state machine owner.
 */
using TacticalAI;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Change Fraction")]
    public class ChangeFraction : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        FractionReference fractionToBeSet;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            TargetScript target = null;
            if(npc.Object == null)
            {
                // On this path the owner's NPC component is read directly, not through BaseScript.
                target = Owner.StateMachineOwner.GameObject.GetComponent<NPC>().Target;
            }
            else
            {
                NPC npcController = npc.Object.GetComponent<BaseScript>().NPC;
                if (npcController)
                {
                    target = npcController.Target;
                }
            }
            if (target == null)
            {
                Debug.LogError("ChangeFraction: no NPC character with a target was found on the referenced object.");
                return;
            }
            target.myTeamID = fractionToBeSet.Reference;
            // The refresh runs after the ID is written, so the recomputation sees the new faction.
            TeamsInfo.Info.ForceUpdate();
        }
    }
}
