// Stand-in for UnityEngine.RaycastHit: what a physics query hit (see Physics).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        // The shapes here carry no texture coordinates (as Unity gives for non-mesh colliders).
        public Vector2 textureCoord => Vector2.zero;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }
}
