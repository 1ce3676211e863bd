/*
 * Gives one NPC a personal stance toward a faction: friend, enemy, or removal of that entry. The
 * TargetScript is read directly from the referenced object, or from the state machine owner when
 * the reference resolves to nothing. TeamsInfo is refreshed afterwards.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Set personal relation")]
    public class SetPersonalRelation : Action, IOnEnterHandler
    {
        public enum ActionType
        {
            MakeFriends,
            MakeEnemies,
            RemoveBias
        }
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        FractionReference fractionToBeChanged;

        [SerializeField]
        ActionType actionType;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            TacticalAI.TargetScript target = null;
            if (npc.Object == null)
            {
                target = Owner.StateMachineOwner.GameObject.GetComponent<TacticalAI.TargetScript>();
            }
            else
            {
                target = npc.Object.GetComponent<TacticalAI.TargetScript>();
            }
            // MakeEnemies and MakeFriends record a relation for the faction, and RemoveBias
            // deletes it. Any other value changes nothing, but the refresh below still runs.
            switch (actionType)
            {
                case ActionType.MakeEnemies:
                    target.SetPersonalRelation(fractionToBeChanged.Reference, TacticalAI.TargetScript.RelationInfo.Relation.Enemy);
                    break;
                case ActionType.MakeFriends:
                    target.SetPersonalRelation(fractionToBeChanged.Reference, TacticalAI.TargetScript.RelationInfo.Relation.Friend);
                    break;
                case ActionType.RemoveBias:
                    target.RemoveRelationToTeam(fractionToBeChanged.Reference);
                    break;
                default:
                    break;
            }
            // Refreshing after the change lets team relations be recomputed with the new personal
            // entry.
            TeamsInfo.Info.ForceUpdate();
        }
    }
}
