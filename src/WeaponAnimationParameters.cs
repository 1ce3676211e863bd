using UnityEngine;

/// <summary>
/// Hashes of the parameters that weapons set on their animators.
/// </summary>
public static class WeaponAnimationParameters
{
    public static readonly int FireTrigger = Animator.StringToHash("Fire");
    public static readonly int ReloadTrigger = Animator.StringToHash("Reload");
    public static readonly int ZoomOnTrigger = Animator.StringToHash("ZoomOn");
    public static readonly int ZoomOffTrigger = Animator.StringToHash("ZoomOff");
    public static readonly int AmmoToReloadHash = Animator.StringToHash("AmmoToReload");
    public static readonly int IsOneShotWeapon = Animator.StringToHash("IsOneShotWeapon");
    public static readonly int PumpAfterShootHash = Animator.StringToHash("PumpAfterShoot");
}
