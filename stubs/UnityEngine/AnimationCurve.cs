// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve through keys, evaluated as a cubic
// Hermite spline from the keys' tangents (slope tangents give straight lines, zero tangents ease in
// and out, infinite tangents hold the value), clamped to the first and last key outside their times.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        // A copy of the keys, sorted by time; setting replaces them all.
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_Keys.Length;

        public Keyframe this[int index] => m_Keys[index];

        // A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            int last = m_Keys.Length - 1;
            if (time >= m_Keys[last].time)
            {
                return m_Keys[last].value;
            }
            int next = 1;
            while (m_Keys[next].time < time)
            {
                next++;
            }
            Keyframe from = m_Keys[next - 1];
            Keyframe to = m_Keys[next];
            float span = to.time - from.time;
            if (span <= 0f)
            {
                return to.value;
            }
            if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
            {
                return from.value;
            }
            float s = (time - from.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * from.value
                + (s3 - 2f * s2 + s) * span * from.outTangent
                + (-2f * s3 + 3f * s2) * to.value
                + (s3 - s2) * span * to.inTangent;
        }
    }
}
