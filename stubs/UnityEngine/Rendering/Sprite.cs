// Stand-in for UnityEngine.Sprite (Unity's engine is not here): a rectangle of a texture with a pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // In pixels from the rectangle's bottom-left corner, as Unity gives it.
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = Vector2.Scale(pivot, rect.size),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }
}
