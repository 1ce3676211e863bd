// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Gyroscope: this machine has no keys,
// mouse, touch screen or gyroscope for the game, so nothing is ever pressed or touched.
// Touches reach the game through the EventSystems handlers that a test or the start calls.
using System;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Touch[] noTouches = new Touch[0];

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static Touch[] touches => noTouches;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return noTouches[index];
        }

        public static float GetAxis(string axisName) => 0f;

        public static bool GetKey(KeyCode key) => false;

        public static bool GetKeyDown(KeyCode key) => false;

        public static bool GetMouseButtonDown(int button) => false;

        public static bool GetMouseButtonUp(int button) => false;
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }

        public Vector3 rotationRate => Vector3.zero;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
        T = 116
    }
}
