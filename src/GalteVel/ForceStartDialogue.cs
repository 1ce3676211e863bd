/*
 * Makes a referenced NPC run its use interaction with the player, optionally ignoring the player's
 * weapon. The controller comes from BaseScript when the object has one; otherwise it comes from an
 * NPC component on the object or its children.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Quest system/Dialogues/Force start dialogue")]
    public class ForceStartDialogue : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneObjectReference npc;

        [SerializeField]
        bool ignoreWeapon = true;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            if(npc.Object == null)
            {
                Debug.LogError("There are no such NPC");
                return;
            }
            TacticalAI.BaseScript baseScript = npc.Object.GetComponent<TacticalAI.BaseScript>();
            NPC npcController = null;
            if (baseScript == null)
            {
                npcController = npc.Object.GetComponentInChildren<NPC>();
                if (npcController == null)
                {
                    Debug.LogError("This NPC doesn't contain base script");
                    return;
                }
            }
            else
            {
                npcController = baseScript.NPC;
            }
            // Both branches leave npcController set, because the child search returns early when
            // nothing is found.
            npcController.OnUse(Player.Instance, ignoreWeapon);
        }
    }
}
