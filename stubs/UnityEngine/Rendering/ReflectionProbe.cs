// Stand-in for UnityEngine.ReflectionProbe (Unity's engine is not here): keeps its settings; a render
// request gets a new id and renders nothing.
namespace UnityEngine
{
    public sealed class ReflectionProbe : Behaviour
    {
        private int lastRenderId;

        public float intensity { get; set; } = 1f;

        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);

        public int RenderProbe()
        {
            return ++lastRenderId;
        }
    }
}
