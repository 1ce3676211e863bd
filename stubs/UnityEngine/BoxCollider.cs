// Stand-in for UnityEngine.BoxCollider: a box (center and size in local space) turned and scaled by
// the transform, for physics queries.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The bounds are worked out even when the collider is disabled or its object is inactive,
        /// unlike Unity, which then gives empty bounds.
        /// </summary>
        public override Bounds bounds => OrientedBounds(transform.TransformPoint(center), transform.rotation, ScaledHalfExtents(size));

        internal override bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            return CastBox(transform.TransformPoint(center), transform.rotation, ScaledHalfExtents(size), ray, radius, maxDistance, out hit);
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Vector3 halfExtents = ScaledHalfExtents(size);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center));
            Vector3 nearest = Vector3.Max(-halfExtents, Vector3.Min(halfExtents, local));
            return (local - nearest).sqrMagnitude <= radius * radius;
        }
    }
}
