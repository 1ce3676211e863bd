// Stand-in for UnityEngine.AnimatorStateInfo (Unity's engine is not here): the state an Animator layer
// is in and how far it has played.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, float normalizedTime)
        {
            this.shortNameHash = shortNameHash;
            this.normalizedTime = normalizedTime;
        }

        public int shortNameHash { get; }

        // Tags belong to the controller's states; with no controller here, a state is tagged with its
        // own name (a thrower's "Idle" state carries the tag "Idle").
        public int tagHash => shortNameHash;

        public float normalizedTime { get; }

        public bool loop => false;
    }
}
