/*
 * Starts interaction with the NPC whose CharacterId matches a string variable by calling its OnUse
 * with the player found in the scene. A missing id, NPC or player each logs an error and stops.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Dialogue system/Start dialogue")]
public class StartDialogue : Action, IOnEnterHandler
{
    [SerializeField]
    private StringVariable npcID;

    public void OnEnter(Transition transition)
    {
        if (npcID == null || string.IsNullOrEmpty(npcID.Value))
        {
            Debug.LogError("No NPC id provided");
            return;
        }

        // Searches all NPCs in the scene on each entry and uses the first match.
        var allNpcs = FindObjectsOfType<NPC>();
        var foundNpc = System.Array.Find(allNpcs, x => x.CharacterId == npcID.Value);
        if (foundNpc == null)
        {
            Debug.LogError("No NPC with id found " + npcID.Value);
            return;
        }

        var player = FindObjectOfType<Player>();
        if(player == null)
        {
            Debug.LogError("No player found");
            return;
        }

        foundNpc.OnUse(player);
    }
}
