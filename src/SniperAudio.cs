using System;
using Modules.General.WeaponRecoil;

/// <summary>
/// The sniper rifle's clips.
/// </summary>
[Serializable]
public class SniperAudio : RifleAudio
{
}
