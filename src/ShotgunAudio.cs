using System;
using Modules.General.WeaponRecoil;

/// <summary>
/// The shotgun's clips.
/// </summary>
[Serializable]
public class ShotgunAudio : RifleAudio
{
}
