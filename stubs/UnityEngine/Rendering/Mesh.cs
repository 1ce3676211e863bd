// Stand-in for UnityEngine.Mesh and MeshFilter (Unity's engine is not here): a mesh's bounds, and the
// mesh that a filter holds.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
