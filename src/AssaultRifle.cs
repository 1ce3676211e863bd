/*
 * A repeating rifle that supplies its RifleAudio as the audio holder from which Firearm plays its
 * fire and empty clips.
 */
using System;
using Modules.General.WeaponRecoil;
using UnityEngine;

[Serializable]
public sealed class AssaultRifle : AutomaticWeapon, IZoomableWeapon
{
    [SerializeField] RifleAudio audioSound;

    public override bool IsOneShoot => false;

    protected override void InitAudio()
    {
        audioHolder = audioSound;
    }
}
