/*
 * Kills the first NPC whose character ID equals the key, by calling TryKillAI on its target's
 * HealthScript.
 */
using UnityEngine;
using TacticalAI;
namespace GalteVel
{
    [MenuLocation("NPC/AI/Kill npc")]
    public class KillNPC : Action, IOnEnterHandler
    {
        [SerializeField]
        string key;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            // NPCs are scanned in order. The first match ends the action whether or not it has
            // health, so later NPCs with the same ID are never reached.
            NPC[] npcs = GameObject.FindObjectsOfType<NPC>();
            for (int i = 0; i < npcs.Length; i++)
            {
                NPC item = npcs[i];
                if (item.CharacterId == key)
                {
                    HealthScript health = item.Target.GetComponent<HealthScript>();
                    if(health == null)
                    {
                        Debug.LogError("No health on NPC");
                        return;
                    }
                    health.TryKillAI();
                    return;
                }
            }
            Debug.LogError("No npc " + key + " was found");
            return;
        }
    }
}
