// Stand-in for UnityEngine.Graphics (Unity's engine is not here): draw calls, which draw nothing here.
namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex)
        {
        }
    }
}
