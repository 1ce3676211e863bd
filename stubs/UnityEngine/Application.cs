// Stand-in for UnityEngine.Application, RuntimePlatform and ThreadPriority: the player's paths, identity
// and platform (an Android player), set by Host.Reset (paths) or by the start and tests.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Folder kept between runs; Host.Reset points it at the folder that it is given.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");

        /// <summary>Folder of the game's own data; "jar:file://" + dataPath + "!/assets/x" names dataPath/assets/x.</summary>
        public static string dataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-data");

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string version { get; set; } = "1.0.0";

        public static string identifier { get; set; } = "com.DefaultCompany.Game";

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>There is no browser here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Asks the host to stop; the host loop reads Host.QuitRequested.</summary>
        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
