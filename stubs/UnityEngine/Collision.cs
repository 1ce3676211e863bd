// Stand-in for UnityEngine.Collision: what OnCollisionEnter is told about the other collider. With
// no simulation, whoever stands in for a contact (a test) makes one from the collider it hit.
namespace UnityEngine
{
    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
