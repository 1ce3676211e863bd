// Stand-in for UnityEngine.AnimatorControllerParameter and AnimatorControllerParameterType (Unity's
// engine is not here): one parameter of an Animator.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; } = string.Empty;

        public int nameHash { get; internal set; }

        public AnimatorControllerParameterType type { get; internal set; }
    }
}
