// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity's engine is not here): a mixer group that a
// source's output is routed to.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
