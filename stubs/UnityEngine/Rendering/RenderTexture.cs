// Stand-in for UnityEngine.RenderTexture (Unity's engine is not here): a texture a camera renders into.
// Nothing is drawn here, so it holds what the last render cleared it to.
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        internal Color GetPixel(int x, int y)
        {
            if (pixels == null || x < 0 || y < 0 || x >= width || y >= height)
                return Color.clear;
            return pixels[y * width + x];
        }

        internal void Clear(Color color)
        {
            pixels = new Color[Math.Max(0, width * height)];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color;
        }
    }
}
