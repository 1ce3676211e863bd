/*
 * Fires a shot as a thin sphere sweep and, at the first hit, applies distance-scaled damage, a
 * physics impulse, hit effects and an AI alert, then may cast again from the impact point.
 * MakeShoot adds random spread and hands off to DoShoot, which calls itself once for each
 * penetrating hop. Each level gets its own copy of the bullet, so changes made at one level only
 * affect later hops. OnMakeShoot receives each segment's start, direction and length, plus a flag
 * that is true for hops after the first.
 */
using System;
using TacticalAI;
using UnityEngine;

public static class HitHelper
{
    public static void MakeShoot(Bullet bullet, Transform originTransform, LayerMask layerMask,
        QueryTriggerInteraction hitTrigger, Action<Vector3, Vector3, float, bool> OnMakeShoot,
        Sensors.DamageSensorDataProvider dataProvider, float soundRadius, TargetScript target,
        Func<object, float, float> damageModifier = null)
    {
        // z stays 1, so the local direction is forward with x and y offsets; for example,
        // dispersion 0.05 can give (0.03, -0.02, 1) before it is turned into world space.
        var dirDispersion = Vector3.one;
        dirDispersion.x = UnityEngine.Random.Range(-bullet.dispersion, bullet.dispersion);
        dirDispersion.y = UnityEngine.Random.Range(-bullet.dispersion, bullet.dispersion);
        dirDispersion = originTransform.TransformDirection(dirDispersion);
        DoShoot(originTransform, originTransform.position, bullet, dirDispersion, false, layerMask, hitTrigger, OnMakeShoot, dataProvider,
            soundRadius, target, damageModifier);
    }
    
    private static void DoShoot(Transform origin, Vector3 startPosition, Bullet bullet, Vector3 direction, bool isSecondary, LayerMask layerMask,
        QueryTriggerInteraction hitTrigger, Action<Vector3, Vector3, float, bool> OnMakeShoot,
        Sensors.DamageSensorDataProvider dataProvider, float soundRadius, TargetScript target,
        Func<object, float, float> damageModifier = null)
    {
        // The sweep is limited to fireRange, so hit.distance never exceeds it and distanceFactor
        // stays between 0 and 1.
        if (Physics.SphereCast(startPosition, .1f, direction, out var hit, bullet.fireRange, layerMask, hitTrigger))
        {
            OnMakeShoot?.Invoke(startPosition, direction, hit.distance, isSecondary);
            
            // Example: fireRange 100 with a hit at 25 gives 0.25. If the falloff curve reads 0.8
            // there, damage 40 becomes 32, and the clamp keeps the curve from raising damage above
            // its base.
            var distanceFactor = hit.distance / bullet.fireRange;
            var damageCoeff = bullet.damageFalloff.Evaluate(distanceFactor);
            var damage = bullet.damage * Mathf.Clamp01(damageCoeff);

            // This path gets the unmodified damage; only the IDamagable call below applies
            // damageModifier, and a collider with both components is damaged by both.
            var adapter = (IDestroyable) hit.collider.gameObject.GetComponent(typeof(IDestroyable));
            
            if (adapter != null)
            {
                adapter.GetDamage(damage, direction, dataProvider);
            }

            if (ControllerScript.CurrentController)
            {
                ControllerScript.CurrentController.CreateAlert(hit.point, soundRadius, null);
            }

            var body = hit.rigidbody;
            var impactForce = bullet.forceOverDistance.Evaluate(distanceFactor);

            if (body)
            {
                // The push goes against the surface normal, into the surface; the force curve
                // value is not clamped.
                body.AddForceAtPosition(-hit.normal * impactForce, hit.point, ForceMode.Impulse);
            }

            var sfxHitManager = hit.collider.gameObject.GetComponent<SFX.SFXHitManager>();
            if (sfxHitManager != null)
            {
                sfxHitManager.OnHit(hit);
            }

            var damagable = hit.collider.GetComponent<IDamagable>();
            if (damagable != null)
            {
                var realDamage = damage;
                
                if (damageModifier != null)
                {
                    realDamage = damageModifier(damagable, realDamage);
                }
                
                damagable.Damage(realDamage, origin, DamageInfo.DamageType.Bullet, target);
            }

            if (bullet.penetrationsCount > 0)
            {
                var ballistic = hit.collider.GetComponent<Decorations.BallisticObject>();
                if (ballistic != null)
                {
                    var power = Mathf.Clamp01(bullet.penetrationPowerOverDistance.Evaluate(distanceFactor)) *
                                bullet.penetrationPower;
                    // Absolute cosine between the normal and the travel direction: 1 for a head-on
                    // hit, near 0 for a grazing one.
                    var angle = Mathf.Abs(Vector3.Dot(hit.normal, direction.normalized));
                    var type = ballistic.GetInterationType(power, angle);
                    if (type != Decorations.BallisticObject.InterationType.None)
                    {
                        // The new cast measures range and falloff from the impact point rather
                        // than from the muzzle.
                        bullet.penetrationsCount--;
                        direction = ballistic.GetNewDirection(direction, hit.normal, type);
                        bullet = ballistic.ModifyBullet(bullet, type);
                        DoShoot(origin, ballistic.GetModifiedPosition(hit.point, hit.normal, type),
                            bullet, direction, true, layerMask, hitTrigger, OnMakeShoot, dataProvider, soundRadius, target, damageModifier);
                    }
                }
            }
        }
        else
        {
            // A miss is still reported as a full-length segment.
            OnMakeShoot?.Invoke(startPosition, direction, bullet.fireRange, isSecondary);
        }
    }

    private static readonly float maxSpeedOnHitChange = 0.5f;
}
