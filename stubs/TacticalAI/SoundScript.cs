// Stand-in for TacticalAI.SoundScript of the AI package (CustomAIBehaviour.soundScript): the voice of
// an AI character; it plays one of its cover clips on its AudioSource.
using UnityEngine;

namespace TacticalAI
{
    public class SoundScript : MonoBehaviour
    {
        public AudioClip[] coverAudio = new AudioClip[0];
        public AudioSource audioSource;

        public void PlayCoverAudio()
        {
            if (audioSource && coverAudio.Length > 0)
            {
                audioSource.clip = coverAudio[Random.Range(0, coverAudio.Length)];
                audioSource.Play();
            }
        }
    }
}
