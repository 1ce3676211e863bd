// Stand-in for UnityEngine.Debug: messages go to the console with their level and stay in
// Debug.Logged, which tests read. Line drawing has nothing to draw on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged since the start (or since a test cleared it), e.g. "Error: text".</summary>
        public static readonly List<string> Logged = new List<string>();

        private static void Write(string level, object message)
        {
            string line = level + ": " + (message == null ? "Null" : message.ToString());
            lock (Logged)
            {
                Logged.Add(line);
                Console.Out.WriteLine(line);
            }
        }

        public static void Log(object message) => Write("Log", message);

        public static void LogWarning(object message) => Write("Warning", message);

        public static void LogError(object message) => Write("Error", message);

        public static void LogError(object message, Object context) => Write("Error", message);

        public static void LogException(Exception exception) => Write("Exception", exception);

        public static void LogException(Exception exception, Object context) => Write("Exception", exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }
    }
}
