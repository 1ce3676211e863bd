// Stand-in for UnityEngine.CharacterController: a capsule (upright, centre, height, radius) that Move
// slides along other colliders. For queries it is tested by its bounds.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private const float GroundNormalY = 0.7f;

        public Vector3 center { get; set; } = Vector3.zero;
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float skinWidth { get; set; } = 0.08f;

        // Speed of the last Move, per second of that frame.
        public Vector3 velocity { get; private set; }

        // Whether the last Move touched ground below.
        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float side = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
                float tall = Mathf.Max(height * Mathf.Abs(scale.y), side);
                return new Bounds(transform.TransformPoint(center), new Vector3(side, tall, side));
            }
        }

        // Moves by motion, stopping at other solid colliders and sliding along them (up to three
        // times); its own object's colliders and triggers are passed through.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            Vector3 remaining = motion;
            for (int step = 0; step < 3 && remaining.sqrMagnitude > 1E-12f; step++)
            {
                float distance = remaining.magnitude;
                Ray ray = new Ray(SweepCenter(remaining), remaining);
                if (!NearestObstacle(ray, distance + skinWidth, out RaycastHit hit))
                {
                    transform.position += remaining;
                    break;
                }
                float travel = Mathf.Max(0f, hit.distance - skinWidth);
                transform.position += ray.direction * travel;
                flags |= hit.normal.y > GroundNormalY ? CollisionFlags.Below : hit.normal.y < -GroundNormalY ? CollisionFlags.Above : CollisionFlags.Sides;
                remaining = Vector3.ProjectOnPlane(ray.direction * (distance - travel), hit.normal);
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        // The capsule's end sphere that leads the move: the bottom one going down or level, the top
        // one going up.
        private Vector3 SweepCenter(Vector3 motion)
        {
            float offset = Mathf.Max(0f, height * 0.5f - radius);
            return transform.TransformPoint(center) + (motion.y > 0f ? Vector3.up : Vector3.down) * offset;
        }

        private bool NearestObstacle(Ray ray, float maxDistance, out RaycastHit nearest)
        {
            nearest = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Physics.SphereCastAll(ray, radius, maxDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                if (hit.collider.gameObject != gameObject && (!found || hit.distance < nearest.distance))
                {
                    nearest = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
