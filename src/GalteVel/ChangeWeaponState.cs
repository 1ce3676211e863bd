/*
 * Sets the idle flag on a referenced NPC's gun script, reached through BaseScript, the NPC's
 * target and its AI base script. The NPC is taken only from the scene reference; without it the
 * action logs an error and does nothing.
 */
using UnityEngine;
using TacticalAI;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Change weapon state")]
    public class ChangeWeaponState : Action, IOnEnterHandler
    {
        [SerializeField]
        string npcKey;

        [SerializeField]
        SceneObjectReference npcReference;

        [SerializeField]
        bool idle = true;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            GameObject npcGO = npcReference.Object;
            if (npcGO == null)
            {
                Debug.LogError("There are no NPC");
                return;
            }

            NPC targetNpc = npcGO.GetComponent<BaseScript>().NPC;
            if (targetNpc == null)
            {
                Debug.LogError("There are no NPC");
                return;
            }
            targetNpc.Target.myAIBaseScript.gunScript.IsIdle = idle;
        }
    }
}
