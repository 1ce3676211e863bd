using UnityEngine;
using UnityEngine.Events;

namespace Collectibles
{
    /// <summary>
    /// A collectible object; OnShow and OnHide are raised when it is shown in the UI and put back
    /// into the world.
    /// </summary>
    public class Collectible : MonoBehaviour
    {
        [SerializeField] private UnityEvent onShow = new UnityEvent();
        [SerializeField] private UnityEvent onHide = new UnityEvent();

        public UnityEvent OnShow => onShow;

        public UnityEvent OnHide => onHide;
    }
}
