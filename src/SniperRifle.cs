/*
 * Semi-automatic rifle that needs a GunSight component, reports one shot per trigger pull and
 * gives its sniper sound set to the base audio holder.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GunSight))]
public sealed class SniperRifle : SemiAutomaticWeapon, IZoomableWeapon
{
    [SerializeField]
    SniperAudio audioSound;
    public override bool IsOneShoot
    {
        get
        {
            return true;
        }
    }
    public bool FireNow { get; private set; }
    protected override void InitAudio()
    {
        audioHolder = audioSound;
    }
}
