// Stand-in for UnityEngine.Light (Unity's engine is not here): keeps its intensity; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
