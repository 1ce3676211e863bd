/*
 * Reports the character ID of the NPC assigned through Init.
 */
using UnityEngine;

public class NPCIdProvider : MonoBehaviour, INpcIDProvider
{
    private NPC npc;

    public string Id { get { return npc.CharacterId; } }

    public void Init(NPC npc)
    {
        this.npc = npc;
    }
}
