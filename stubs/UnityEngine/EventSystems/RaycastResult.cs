// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity's engine is not here): what a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public float distance;

        public int depth;

        public Vector3 worldPosition;

        public Vector3 worldNormal;

        public Vector2 screenPosition;

        public bool isValid => gameObject != null;

        public void Clear()
        {
            this = default(RaycastResult);
        }
    }
}
