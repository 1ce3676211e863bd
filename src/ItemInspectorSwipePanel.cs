/*
 * Passes each drag's pointer movement as a Vector3 with z set to 0 to a serializable UnityEvent.
 * ItemInspector subscribes to this event in Start to rotate its preview.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class OnDragEvent : UnityEvent<Vector3>
{

}

public class ItemInspectorSwipePanel : MonoBehaviour, IDragHandler
{
    [SerializeField] private OnDragEvent onDrag;
    public OnDragEvent OnDragEvent
    {
        get { return onDrag; }
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag.Invoke(eventData.delta);
    }
}
