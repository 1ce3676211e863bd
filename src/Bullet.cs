/*
 * Serializable set of ballistic settings for one shot. Because it is a struct, each pass into a
 * method is a copy, so HitHelper can spend penetrations on its own copy.
 */
using System;
using UnityEngine;

[Serializable]
public struct Bullet
{
    public float damage;
    public float fireRange;
    public float dispersion;
    /// <summary>
    /// Sampled at hit distance divided by fireRange, so its time axis runs from 0 at the muzzle to
    /// 1 at full range.
    /// </summary>
    public AnimationCurve damageFalloff;
    public int penetrationsCount;
    public float penetrationPower;
    public AnimationCurve penetrationPowerOverDistance;
    public AnimationCurve forceOverDistance;

    public Bullet(float damage, float fireRange, float dispersion, AnimationCurve damageFalloff, int penetrationsCount,
        float penetrationPower, AnimationCurve penetrationPowerOverDistance, AnimationCurve forceOverDistance)
    {
        this.damage = damage;
        this.fireRange = fireRange;
        this.dispersion = dispersion;
        this.damageFalloff = damageFalloff;
        this.penetrationsCount = penetrationsCount;
        this.penetrationPower = penetrationPower;
        this.penetrationPowerOverDistance = penetrationPowerOverDistance;
        this.forceOverDistance = forceOverDistance;
    }
}
