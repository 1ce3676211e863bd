using UnityEngine;

namespace Decorations
{
    /// <summary>
    /// How a bullet that hits this object goes on: through it when its power beats the object's
    /// resistance, off it when it comes in at a grazing angle, or not at all.
    /// </summary>
    public class BallisticObject : MonoBehaviour
    {
        public enum InterationType
        {
            None,
            Penetration,
            Ricochet
        }

        /// <summary>
        /// Penetration power a bullet spends to go through.
        /// </summary>
        [SerializeField] private float resistance = 30f;
        /// <summary>
        /// Depth of the object: a bullet that goes through leaves it this far behind the hit point.
        /// </summary>
        [SerializeField] private float thickness = 0.2f;
        /// <summary>
        /// Below this head-on factor (|cos| of the angle to the normal) a bullet ricochets; 0 turns
        /// ricochets off.
        /// </summary>
        [SerializeField] private float ricochetAngle = 0.2f;
        [SerializeField] private float damageAfterPenetration = 0.5f;
        [SerializeField] private float damageAfterRicochet = 0.3f;

        /// <summary>
        /// angle is 1 for a head-on hit and 0 for a grazing one.
        /// </summary>
        public InterationType GetInterationType(float power, float angle)
        {
            if (angle < ricochetAngle)
                return InterationType.Ricochet;
            if (power >= resistance)
                return InterationType.Penetration;
            return InterationType.None;
        }

        public Vector3 GetNewDirection(Vector3 direction, Vector3 normal, InterationType type)
        {
            return type == InterationType.Ricochet ? Vector3.Reflect(direction, normal) : direction;
        }

        public Bullet ModifyBullet(Bullet bullet, InterationType type)
        {
            if (type == InterationType.Penetration)
            {
                bullet.damage *= damageAfterPenetration;
                bullet.penetrationPower = Mathf.Max(0, bullet.penetrationPower - resistance);
            }
            else if (type == InterationType.Ricochet)
            {
                bullet.damage *= damageAfterRicochet;
            }
            return bullet;
        }

        /// <summary>
        /// Where the next segment starts: behind the object for a penetration, just off the
        /// surface for a ricochet.
        /// </summary>
        public Vector3 GetModifiedPosition(Vector3 point, Vector3 normal, InterationType type)
        {
            return type == InterationType.Penetration ? point - normal * thickness : point + normal * 0.01f;
        }
    }
}
