// Stand-in for UnityEngine.Time (Unity's engine is not here): the clock of the host's frames. Each
// Host.Frame(dt) is one frame of dt seconds of real time; timeScale scales deltaTime and time.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Frames of a fixed delta add up with float errors; a wait this close to its end is over.</summary>
        internal const float Tolerance = 1e-4f;

        private static float frameDelta;
        internal static bool inFixedUpdate;

        /// <summary>Seconds since the last frame, scaled; in FixedUpdate, fixedDeltaTime.</summary>
        public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDelta;

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Scaled seconds at the start of this frame.</summary>
        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup => unscaledTime;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            frameDelta = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }
    }
}
