// Stand-in for TacticalAI.AnimationScript of the AI package: the animation state of an AI character.
// Animation is plain: the script keeps the flags and the state that the AI sets.
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class AnimationScript : MonoBehaviour
    {
        public static readonly int sprintingHash = Animator.StringToHash("Sprinting");
        public static readonly int engagingHash = Animator.StringToHash("Engaging");
        public static readonly int talkingHash = Animator.StringToHash("Talking");
        public static readonly int coverHash = Animator.StringToHash("AdvancedCover");

        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> states = new Dictionary<int, int>();

        public bool IsTalking => GetBool(talkingHash);

        public int AdvancedCoverDirection { get; private set; }

        public Vector3 AdvancedCoverFaceDir { get; private set; }

        public bool GetBool(int hash)
        {
            bool value;
            return bools.TryGetValue(hash, out value) && value;
        }

        public void SetBool(int hash, bool value)
        {
            bools[hash] = value;
        }

        public void SetState(int stateHash, int layer)
        {
            states[layer] = stateHash;
        }

        public bool IsInState(int stateHash, int layer)
        {
            int current;
            return states.TryGetValue(layer, out current) && current == stateHash;
        }

        public void SetEngaging()
        {
            SetBool(engagingHash, true);
        }

        public void SetIsTalking(bool value)
        {
            SetBool(talkingHash, value);
        }

        public void StartAdvancedCover(int direction, Vector3 faceDir)
        {
            AdvancedCoverDirection = direction;
            AdvancedCoverFaceDir = faceDir;
            SetBool(coverHash, true);
        }

        public void EndAdvancedCover()
        {
            SetBool(coverHash, false);
        }
    }
}
