// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity's engine is not here): the component that lets a
// canvas take touches. Nothing is drawn here, so it has nothing to hit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
