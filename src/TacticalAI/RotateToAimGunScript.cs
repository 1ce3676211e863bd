/*
 * Each frame after animation runs, this points a WeaponAimer at a target. The gun follows
 * targetTransform only when in battle, activated with Activate and not staggering, reloading or
 * sprinting, and the aimer is switched off while staggered. The head follows the stored look
 * target outside battle, or targetTransform otherwise.
 */
using UnityEngine;

namespace TacticalAI
{
    public class RotateToAimGunScript : MonoBehaviour
    {
        public Transform LookTarget
        {
            set
            {
                lookTarget = value;
            }
        }

        public bool IsEnabled => isEnabled;

        private static readonly int staggerHash = Animator.StringToHash("Stagger");
        private static readonly int reloadHash = Animator.StringToHash("Reload");

        private Transform lookTarget;

        [HideInInspector]
        public Transform targetTransform;
        private bool isEnabled;

        private BaseScript baseScript;
        private WeaponAimer aimer;
        private AnimationScript animationScript;

        private void Awake()
        {
            aimer = GetComponent<WeaponAimer>();
            baseScript = GetComponent<BaseScript>();
            if (baseScript != null)
            {
                animationScript = baseScript.animationScript;
            }
        }

        private void LateUpdate()
        {
            bool isDefensive = baseScript != null && baseScript.IsInBattle;
            bool isLookTargetStored = lookTarget != null;
            // Without an AnimationScript the weapon counts as ready; otherwise it checks layer 0
            // states and the sprint flag.
            bool isWeaponReady = animationScript == null ||
                                 (!animationScript.IsInState(staggerHash, 0)
                                  && !animationScript.IsInState(reloadHash, 0)
                                  && !animationScript.GetBool(AnimationScript.sprintingHash));
            // The Transform-to-bool test also treats a destroyed target as missing.
            bool canRotate = isDefensive && isEnabled && targetTransform;
            aimer.enabled = baseScript == null || !baseScript.IsStaggered;
            aimer.Target = canRotate && isWeaponReady ? targetTransform : null;
            // In battle the head tracks targetTransform even when it is null, ignoring any stored
            // look target.
            aimer.HeadTarget = isLookTargetStored && !isDefensive
                ? lookTarget
                : targetTransform;
        }

        public void Activate()
        {
            isEnabled = true;
        }

        public void Deactivate()
        {
            isEnabled = false;
        }

        public void SetTargetTransform(Transform x)
        {
            targetTransform = x;
        }
    }
}
