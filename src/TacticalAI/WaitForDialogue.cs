/*
 * Holds the agent in place facing the player during dialogue, with its stopping distance set to
 * 1.5 and its aim rig pointed at the player's camera. It ends when baseScript is missing, when the
 * player leaves the agent's view field, or when the two are enemies. OnEndBehaviour undoes both
 * settings.
 */
using UnityEngine;

namespace TacticalAI
{
    public class WaitForDialogue : CustomAIBehaviour
    {
        private float speed = 5f;
        private static readonly float dialogueDistance = 1.5f;
        private RotateToAimGunScript aim;

        public override void EachFrame()
        {
            TargetVector = transform.position;
            if (baseScript)
            {
                // LookAt is applied only to read the rotation toward the player. The old rotation
                // is then restored and turned toward that one by Slerp with t = deltaTime * 5,
                // which gives a gradual turn.
                Quaternion curRot = baseScript.transform.rotation;
                baseScript.transform.LookAt(Player.Instance.transform);
                Quaternion newRot = baseScript.transform.rotation;
                baseScript.transform.rotation = curRot;
                baseScript.transform.rotation = Quaternion.Slerp(baseScript.transform.rotation, newRot, Time.deltaTime * speed);

                if (!baseScript.HasPlayerInViewField || TargetScript.IsEnemies(Player.Instance.TargetScript, baseScript.TargetScript))
                {
                    KillBehaviour();
                    return;
                }
            }
            else 
            {
                KillBehaviour();
            }
        }

        public override void Initiate()
        {
            base.Initiate();
            aim = GetComponent<RotateToAimGunScript>();
            if (aim)
            {
                aim.LookTarget = Player.Instance.FPCamera.transform;
            }
            if (baseScript.navmeshInterfaceClass)
            {
                baseScript.navmeshInterfaceClass.SetStoppingDistance(dialogueDistance);
            }
        }

        public override void OnEndBehaviour()
        {
            baseScript.SetOrigStoppingDistance();
            base.OnEndBehaviour(); 
            if (aim)
            {
                aim.LookTarget = null;
            }
        }
    }
}
