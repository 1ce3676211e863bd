// Stand-in for UnityEngine.CanvasGroup (Unity's engine is not here): the alpha and the interaction flags
// of a part of a UI. Selectables below a group that is not interactable are not interactable.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
