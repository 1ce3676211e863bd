// Stand-in for UnityEngine.Cursor and CursorLockMode: the values set are kept.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }
}
