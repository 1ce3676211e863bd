// Stand-in for UnityEngine.SphereCollider: a sphere (center in local space, radius scaled by the
// transform's largest scale) for physics queries.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        private Vector3 WorldCenter => transform.TransformPoint(center);

        private float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        internal override bool Cast(Ray ray, float castRadius, float maxDistance, out RaycastHit hit)
        {
            return CastSphere(WorldCenter, WorldRadius, ray, castRadius, maxDistance, out hit);
        }

        internal override bool Overlaps(Vector3 point, float overlapRadius)
        {
            float reach = WorldRadius + overlapRadius;
            return (point - WorldCenter).sqrMagnitude <= reach * reach;
        }
    }
}
