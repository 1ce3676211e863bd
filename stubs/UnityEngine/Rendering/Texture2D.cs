// Stand-in for UnityEngine.Texture2D (Unity's engine is not here): a real pixel array, row 0 at the
// bottom as in Unity; coordinates outside it wrap (Unity's default repeat mode). LoadImage decodes
// PNG or JPEG bytes with StbImageSharp. Apply has no GPU to upload to.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[Math.Max(0, newWidth * newHeight)];
        }

        private int Index(int x, int y)
        {
            x %= width;
            y %= height;
            if (x < 0)
                x += width;
            if (y < 0)
                y += height;
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? Color.clear : pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels.Length > 0)
                pixels[Index(x, y)] = color;
        }

        public void Apply()
        {
        }

        // Takes the given rectangle of RenderTexture.active; with none, of the screen, which holds no
        // drawn pixels here (black).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x;
                    int ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height)
                        continue;
                    Color color = from != null ? from.GetPixel((int)source.x + x, (int)source.y + y) : Color.black;
                    pixels[ty * width + tx] = color;
                }
            }
        }

        // The pixels as PNG file bytes (StbImageWriteSharp), top row first as image files have it.
        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; x++)
                {
                    Color color = pixels[y * width + x];
                    int i = row + x * 4;
                    data[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
                    data[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
                    data[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
                    data[i + 3] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.a) * 255f);
                }
            }
            using (var stream = new System.IO.MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // Replaces the size and pixels with the image's; false (and the texture unchanged) when the
        // bytes are not an image.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null)
                return false;
            Resize(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
            {
                // The image's first row is its top; the texture's first row is its bottom.
                int row = (image.Height - 1 - y) * image.Width * 4;
                for (int x = 0; x < image.Width; x++)
                {
                    int i = row + x * 4;
                    pixels[y * image.Width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }
    }
}
