// Stand-in for UnityEngine.Collider: the base of the shapes that physics queries test (see Physics).
// A plain collider is tested by its bounds; SphereCollider and BoxCollider by their own shapes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or its nearest parent that has one.
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // World-space axis-aligned box around the shape; a point at the object for a plain collider.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // Enabled and on an active object: only such colliders are hit by queries.
        internal bool IsLive => enabled && gameObject != null && gameObject.activeInHierarchy;

        // This collider alone, whatever its layer or trigger flag.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray, 0f, maxDistance, out hitInfo);
        }

        // A sphere of the given radius (0 for a ray) moved along the ray: the first touch within
        // maxDistance. A cast that starts inside the shape reports nothing, as in Unity.
        internal virtual bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            Bounds box = bounds;
            return CastBox(box.center, Quaternion.identity, box.extents, ray, radius, maxDistance, out hit);
        }

        internal virtual bool Overlaps(Vector3 center, float radius)
        {
            return bounds.SqrDistance(center) <= radius * radius;
        }

        // Sphere swept against an oriented box (the box grown by the radius; corners are treated as
        // square). The hit point is the box's point nearest to the sphere's centre at the touch.
        internal bool CastBox(Vector3 center, Quaternion rotation, Vector3 halfExtents, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Quaternion toLocal = Quaternion.Inverse(rotation);
            Vector3 origin = toLocal * (ray.origin - center);
            Vector3 direction = toLocal * ray.direction;
            Vector3 grown = halfExtents + Vector3.one * radius;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int nearAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1E-9f)
                {
                    if (Mathf.Abs(origin[axis]) > grown[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-grown[axis] - origin[axis]) / direction[axis];
                float t2 = (grown[axis] - origin[axis]) / direction[axis];
                float enter = Mathf.Min(t1, t2);
                if (enter > near)
                {
                    near = enter;
                    nearAxis = axis;
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (nearAxis < 0 || near < 0f || near > far || near > maxDistance)
            {
                return false;
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[nearAxis] = direction[nearAxis] > 0f ? -1f : 1f;
            Vector3 sphereCenter = origin + direction * near;
            Vector3 localPoint = Vector3.Max(-halfExtents, Vector3.Min(halfExtents, sphereCenter));
            hit.point = center + rotation * localPoint;
            hit.normal = rotation * localNormal;
            hit.distance = near;
            hit.collider = this;
            return true;
        }

        // Sphere swept against a sphere.
        internal bool CastSphere(Vector3 center, float sphereRadius, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float reach = sphereRadius + radius;
            Vector3 offset = ray.origin - center;
            float b = Vector3.Dot(offset, ray.direction);
            float c = offset.sqrMagnitude - reach * reach;
            float discriminant = b * b - c;
            if (c <= 0f || discriminant < 0f)
            {
                return false;
            }
            float distance = -b - Mathf.Sqrt(discriminant);
            if (distance < 0f || distance > maxDistance)
            {
                return false;
            }
            Vector3 normal = (ray.GetPoint(distance) - center) / reach;
            hit.point = center + normal * sphereRadius;
            hit.normal = normal;
            hit.distance = distance;
            hit.collider = this;
            return true;
        }

        // World half-size of a local box under the transform's scale (mirroring ignored).
        internal Vector3 ScaledHalfExtents(Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
        }

        // Axis-aligned bounds of an oriented box.
        internal static Bounds OrientedBounds(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            Vector3 x = rotation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 extents = new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            return new Bounds(center, extents * 2f);
        }
    }
}
