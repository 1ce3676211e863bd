using System.Collections;
using Modules.General.WeaponRecoil;
using UnityEngine;

/// <summary>
/// A semi-automatic handgun: one round per trigger press, aimed by zoom.
/// </summary>
public class Pistol : SemiAutomaticWeapon, IZoomableWeapon
{
    [SerializeField] RifleAudio audioSound;

    public override bool IsOneShoot => true;

    protected override void InitAudio()
    {
        audioHolder = audioSound;
    }

    /// <summary>
    /// Plays clip through the weapon's sound player after delay seconds.
    /// </summary>
    protected IEnumerator DoPlaySound(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        ((ISoundPlayer)SoundPlayer).PlaySound(clip, 0f, 1f);
    }
}
