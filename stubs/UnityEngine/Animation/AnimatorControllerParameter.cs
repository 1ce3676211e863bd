// Stand-in for UnityEngine.AnimatorControllerParameter (Unity's engine is not here): one parameter of an
// Animator.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; internal set; } = string.Empty;

        public int nameHash { get; internal set; }
    }
}
