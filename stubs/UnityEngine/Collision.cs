// Stand-in for UnityEngine.Collision: what OnCollisionEnter is told about the other collider. With
// no simulation, whoever stands in for a contact (a test) makes one from the collider it hit.
namespace UnityEngine
{
    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity = default(Vector3))
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
