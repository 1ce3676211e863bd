// Stand-in for UnityEngine.Material (Unity's engine is not here): a shader and the property values set
// on it, kept by property id and read back; nothing is drawn with them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int MainTex = Shader.PropertyToID("_MainTex");

        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

        private readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            textures = new Dictionary<int, Texture>(source.textures);
            offsets = new Dictionary<int, Vector2>(source.offsets);
            scales = new Dictionary<int, Vector2>(source.scales);
        }

        public Shader shader { get; set; }

        // -1 means the shader's queue.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { SetTexture(MainTex, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return offsets.TryGetValue(MainTex, out Vector2 v) ? v : Vector2.zero; }
            set { offsets[MainTex] = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return scales.TryGetValue(MainTex, out Vector2 v) ? v : Vector2.one; }
            set { scales[MainTex] = value; }
        }

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : Color.clear;

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float f) ? f : 0f;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out Texture t) ? t : null;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
    }
}
