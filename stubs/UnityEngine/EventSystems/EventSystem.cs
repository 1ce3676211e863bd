// Stand-in for UnityEngine.EventSystems.EventSystem (Unity's engine is not here): the current event
// system and its settings. Nothing is drawn, so a UI raycast hits nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField]
        private bool m_sendNavigationEvents = true;

        // The first one enabled of those still enabled.
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        // No graphic is rendered here, so no raycaster has anything to hit.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }
    }
}
