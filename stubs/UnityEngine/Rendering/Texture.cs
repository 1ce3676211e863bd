// Stand-in for UnityEngine.Texture (Unity's engine is not here): the base of the textures, with its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }
}
