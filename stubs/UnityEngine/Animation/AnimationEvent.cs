// Stand-in for UnityEngine.AnimationEvent (Unity's engine is not here): the values that an animation
// clip's event hands to the method it calls.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float floatParameter { get; set; }

        public Object objectReferenceParameter { get; set; }
    }
}
