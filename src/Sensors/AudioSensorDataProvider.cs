using UnityEngine;

namespace Sensors
{
    /// <summary>
    /// The noise a character makes, for the AI to hear (AIAudioListener): each of its AudioSources
    /// that plays is as loud as loudness times its volume at the source, fading linearly to nothing
    /// at range.
    /// </summary>
    public class AudioSensorDataProvider : MonoBehaviour
    {
        [SerializeField]
        private float loudness = 10;

        [SerializeField]
        private float range = 30;

        public float GetVolume(Vector3 position)
        {
            float volume = 0;
            foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
            {
                if (!source.isPlaying)
                {
                    continue;
                }
                float distance = Vector3.Distance(source.transform.position, position);
                volume = Mathf.Max(volume, loudness * source.volume * Mathf.Clamp01(1 - distance / range));
            }
            return volume;
        }
    }
}
