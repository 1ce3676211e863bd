using System.Collections.Generic;
using Sensors;
using TacticalAI;
using UnityEngine;

namespace Weaponry
{
    /// <summary>
    /// An explosion: everything within radius takes damage and a push that fall off with distance,
    /// each damage handler once, and the AI hears it.
    /// </summary>
    public class Explosive : MonoBehaviour
    {
        [SerializeField] private float radius = 5f;
        [SerializeField] private float damage = 150f;
        [SerializeField] private float force = 20f;
        [SerializeField] private float soundRadius = 40f;
        [SerializeField] private LayerMask mask = ~0;
        /// <summary>
        /// The falloff goes from 1 at the centre to 0 at radius. For example, with radius 5 an
        /// object 2.5 away gets factor 0.5, which is 75 damage and a push of 10.
        /// </summary>
        [SerializeField] private AnimationCurve falloff = AnimationCurve.Linear(0f, 1f, 1f, 0f);

        public void Explode(DamageSensorDataProvider provider, TargetScript source)
        {
            var position = transform.position;
            // One set covers handlers and bodies, so an object with several colliders is damaged
            // and pushed only once.
            var damaged = new HashSet<object>();
            foreach (var collider in Physics.OverlapSphere(position, radius, mask.value, QueryTriggerInteraction.Ignore))
            {
                // Distance is measured to the bounds centre, so a large collider can be hit while
                // its centre lies beyond radius.
                var offset = collider.bounds.center - position;
                // The clamp keeps a custom curve from giving negative or amplified damage.
                var factor = Mathf.Clamp01(falloff.Evaluate(offset.magnitude / radius));

                var destroyable = collider.GetComponent<IDestroyable>();
                if (destroyable != null && damaged.Add(destroyable))
                {
                    destroyable.GetDamage(damage * factor, position, provider);
                }

                var damagable = collider.GetComponent<IDamagable>();
                if (damagable != null && damaged.Add(damagable))
                {
                    damagable.Damage(damage * factor, transform, DamageInfo.DamageType.Physical, source);
                }

                var body = collider.attachedRigidbody;
                if (body != null && damaged.Add(body))
                {
                    // An offset of zero has no direction, so a body centred on the blast gets no
                    // push.
                    body.AddForce(offset.normalized * force * factor, ForceMode.Impulse);
                }
            }

            // The AI is alerted only when a controller exists.
            if (ControllerScript.CurrentController)
            {
                ControllerScript.CurrentController.CreateAlert(position, soundRadius, null);
            }
        }
    }
}
