using System;
using UnityEngine;

namespace Modules.General.WeaponRecoil
{
    /// <summary>
    /// A firearm's shot and empty-trigger clips.
    /// </summary>
    [Serializable]
    public class RifleAudio
    {
        public AudioClip fire;
        public AudioClip empty;
    }
}
