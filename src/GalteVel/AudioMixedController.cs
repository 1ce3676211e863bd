using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// Turns the game's sound on or off as a whole, through the listener's volume.
    /// </summary>
    public class AudioMixedController : Singleton<AudioMixedController>
    {
        public void SetState(bool state)
        {
            AudioListener.volume = state ? 1 : 0;
        }
    }
}
