// Stand-in for UnityEngine.Gradient and GradientColorKey: colours blended linearly between keys
// placed at times 0..1. Alpha is 1 throughout (Unity's default alpha keys; src sets none).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        // A new gradient is white from start to end, as in Unity.
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                m_ColorKeys = (GradientColorKey[])value.Clone();
                Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>
        /// Alpha is forced to 1 here because this stub keeps no alpha keys. Unity's Evaluate takes
        /// alpha from the gradient's alpha keys, which a script can set below 1.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color color = BlendColor(time);
            color.a = 1f;
            return color;
        }

        private Color BlendColor(float time)
        {
            if (m_ColorKeys.Length == 0)
            {
                return Color.white;
            }
            if (time <= m_ColorKeys[0].time)
            {
                return m_ColorKeys[0].color;
            }
            for (int i = 1; i < m_ColorKeys.Length; i++)
            {
                GradientColorKey to = m_ColorKeys[i];
                if (time <= to.time)
                {
                    GradientColorKey from = m_ColorKeys[i - 1];
                    float span = to.time - from.time;
                    return span > 0f ? Color.Lerp(from.color, to.color, (time - from.time) / span) : to.color;
                }
            }
            return m_ColorKeys[m_ColorKeys.Length - 1].color;
        }
    }
}
