// Stand-in for UnityEngine.AudioListener: the game's master volume, kept as set (there is no sound
// output here).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
