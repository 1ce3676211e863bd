// Stand-in for UnityEngine.Screen: a full-HD landscape phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }
}
