// Stand-in for UnityEngine.Material (Unity's engine is not here): a shader and the property values set
// on it, kept by property id and read back; nothing is drawn with them. A property never set reads as
// the shader would give a property it lacks (clear colour, no texture).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int MainTex = Shader.PropertyToID("_MainTex");

        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        private Vector2 m_MainTextureOffset = Vector2.zero;

        private Vector2 m_MainTextureScale = Vector2.one;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            textures = new Dictionary<int, Texture>(source.textures);
            m_MainTextureOffset = source.m_MainTextureOffset;
            m_MainTextureScale = source.m_MainTextureScale;
        }

        public Shader shader { get; set; }

        // Unity's geometry queue, where an opaque shader draws.
        public int renderQueue { get; set; } = 2000;

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { textures[MainTex] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return m_MainTextureOffset; }
            set { m_MainTextureOffset = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return m_MainTextureScale; }
            set { m_MainTextureScale = value; }
        }

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : Color.clear;

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out Texture t) ? t : null;
    }
}
