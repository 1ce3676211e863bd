// Stand-in for UnityEngine.UI.Selectable (Unity's engine is not here): the base of the interactive UI
// elements. It is interactable when its own flag is set and no CanvasGroup above it forbids it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        // Walks up the hierarchy as Unity does: an enabled CanvasGroup that is not interactable forbids,
        // and one that ignores parent groups ends the walk.
        private bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                        continue;
                    if (!group.interactable)
                        return false;
                    if (group.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>();
        }
    }
}
