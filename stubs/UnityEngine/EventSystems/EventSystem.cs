// Stand-in for UnityEngine.EventSystems.EventSystem (Unity's engine is not here): the current event
// system and the selected object. Nothing is drawn, so a UI raycast hits nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField]
        private bool m_sendNavigationEvents = true;

        private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                int index = systems.IndexOf(value);
                if (index >= 0)
                {
                    systems.RemoveAt(index);
                    systems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old selection gets OnDeselect and the new one OnSelect, as Unity sends them.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting || selected == m_CurrentSelected)
                return;
            alreadySelecting = true;
            try
            {
                if (m_CurrentSelected != null)
                    foreach (IDeselectHandler handler in m_CurrentSelected.GetComponents<IDeselectHandler>())
                        handler.OnDeselect(pointer);
                m_CurrentSelected = selected;
                if (m_CurrentSelected != null)
                    foreach (ISelectHandler handler in m_CurrentSelected.GetComponents<ISelectHandler>())
                        handler.OnSelect(pointer);
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        // No graphic is rendered here, so no raycaster has anything to hit.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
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
