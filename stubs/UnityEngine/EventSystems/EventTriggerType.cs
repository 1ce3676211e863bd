// Stand-in for UnityEngine.EventSystems.EventTriggerType (Unity's engine is not here), with Unity's values.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }
}
