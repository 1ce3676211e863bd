// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity's engine is not here): what a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
