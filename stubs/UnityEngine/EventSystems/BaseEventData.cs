// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity's engine is not here): the data of a UI
// event, made for the event system that sends it.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
