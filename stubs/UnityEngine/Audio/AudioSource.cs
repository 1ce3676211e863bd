// Stand-in for UnityEngine.AudioSource (Unity's engine is not here): keeps its settings and plays
// nothing. After Play it is playing until Stop or, when not looping, until its clip's length has passed
// (at its pitch) in the host's time; with no clip, or on a disabled source, Play does nothing, as in Unity.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool playing;

        private float startTime;

        private float m_Volume = 1f;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float pitch { get; set; } = 1f;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float spatialBlend { get; set; }

        public bool playOnAwake { get; set; } = true;

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null)
                    return false;
                if (loop || pitch == 0f)
                    return true;
                return (Time.unscaledTime - startTime) * Mathf.Abs(pitch) < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null)
                return;
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
