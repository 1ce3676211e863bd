// Stand-in for UnityEngine.Random: Unity's static random numbers, drawn from one System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // 0..1, both ends included.
        public static float value => (float)(generator.Next(0x1000001) / (double)0x1000000);

        // minInclusive..maxInclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // minInclusive..maxExclusive - 1; minInclusive when the range is empty (swapped when reversed).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (maxExclusive < minInclusive)
            {
                return generator.Next(maxExclusive + 1, minInclusive + 1);
            }
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                // Angle uniform, radius sqrt(uniform): uniform over the disc's area.
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                // z uniform in -1..1 and a uniform angle give a uniform point on the sphere.
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float ring = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * ring, Mathf.Sin(angle) * ring, z);
            }
        }

        // Cube root of a uniform radius: uniform over the ball's volume.
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);

        public static Quaternion rotation
        {
            get
            {
                // Uniformly random unit quaternion from three uniform numbers.
                float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
