// Stand-in for UnityEngine.UI.LayoutElement (Unity's engine is not here): keeps the height it asks for
// (-1 means not set).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private float m_PreferredHeight = -1f;

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }
}
