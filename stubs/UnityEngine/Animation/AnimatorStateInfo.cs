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

        // Tags belong to the controller's states, and there is no controller here.
        public int tagHash => 0;

        public float normalizedTime { get; }

        public bool loop => false;
    }
}
