// Stand-in for TacticalAI.AnimationScript of the AI package: drives the Animator of an AI character
// (one is added when the character has none). Animation is plain: the Animator keeps the parameters
// and the state that the AI sets.
using UnityEngine;

namespace TacticalAI
{
    public class AnimationScript : MonoBehaviour
    {
        public static readonly int sprintingHash = Animator.StringToHash("Sprinting");
        public static readonly int engagingHash = Animator.StringToHash("Engaging");
        public static readonly int talkingHash = Animator.StringToHash("Talking");
        public static readonly int coverHash = Animator.StringToHash("AdvancedCover");

        public Animator animator;

        private Animator Animator
        {
            get
            {
                if (!animator)
                {
                    animator = GetComponentInChildren<Animator>() ?? gameObject.AddComponent<Animator>();
                }
                return animator;
            }
        }

        public bool IsTalking => GetBool(talkingHash);

        public bool GetBool(int hash)
        {
            return Animator.GetBool(hash);
        }

        public bool IsInState(int stateHash, int layer)
        {
            return Animator.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateHash;
        }

        public void SetEngaging()
        {
            Animator.SetBool(engagingHash, true);
        }

        public void SetIsTalking(bool value)
        {
            Animator.SetBool(talkingHash, value);
        }

        public void StartAdvancedCover(int direction, Vector3 faceDir)
        {
            Animator.SetBool(coverHash, true);
        }

        public void EndAdvancedCover()
        {
            Animator.SetBool(coverHash, false);
        }
    }
}
