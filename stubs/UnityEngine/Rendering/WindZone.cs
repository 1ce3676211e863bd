// Stand-in for UnityEngine.WindZone (Unity's engine is not here): keeps the wind's values; nothing moves.
namespace UnityEngine
{
    public sealed class WindZone : Component
    {
        public float windMain { get; set; } = 1f;

        public float windTurbulence { get; set; } = 1f;

        public float windPulseMagnitude { get; set; } = 0.5f;

        public float windPulseFrequency { get; set; } = 0.01f;
    }
}
