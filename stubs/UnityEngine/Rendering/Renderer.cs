// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity's engine is not here): a switch and the
// materials it would draw with. As in Unity, reading material first gives this renderer
// its own copy of the shared one.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];

        private bool[] m_Instanced = new bool[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0)
                    sharedMaterials = new[] { value };
                else
                {
                    m_SharedMaterials[0] = value;
                    m_Instanced[0] = false;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set
            {
                m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = new bool[m_SharedMaterials.Length];
            }
        }

        public Material material
        {
            get { return m_SharedMaterials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        private Material Instance(int index)
        {
            Material shared = m_SharedMaterials[index];
            if (shared != null && !m_Instanced[index])
            {
                m_SharedMaterials[index] = new Material(shared) { name = shared.name + " (Instance)" };
                m_Instanced[index] = true;
            }
            return m_SharedMaterials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
