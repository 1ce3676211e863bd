/*
 * Turns an NPC's fail-on-hit or fail-on-death flag on or off. OnEnter looks the NPC up by
 * character id with NPC.GetNPC, takes its Target and writes newState to the flag chosen by
 * changeType. An empty id, a missing NPC or a missing target only logs an error and changes
 * nothing.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("NPC/Change NPC game fail status")]
public class ChangeNPCFailGameStatus : Action, IOnEnterHandler
{
    public enum ChangeType
    {
        FailOnHit,
        FailOnDeath
    }


    [SerializeField] string characterId;
    [SerializeField] ChangeType changeType;

    [SerializeField] bool newState;

    public void OnEnter(Transition transition)
    {
        if(string.IsNullOrEmpty(characterId))
        {
            Debug.LogError("You should enter character id", this);
            return;
        }

        var npc = NPC.GetNPC(characterId);

        if (npc == null)
        {
            Debug.LogError($"There are no NPC with character id {characterId}", this);
            return;
        }

        var target = npc.Target;
        if(target == null)
        {
            Debug.LogError("NPC has no target script attached", this);
            return;
        }

        // Each ChangeType maps to one Target flag; the other flag keeps its value.
        switch (changeType)
        {
            case ChangeType.FailOnHit:
                target.canFailGameOnHit = newState;
                break;
            case ChangeType.FailOnDeath:
                target.canFailGameOnDeath = newState;
                break;
        }
    }
}
