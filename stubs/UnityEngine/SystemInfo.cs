// Stand-in for UnityEngine.SystemInfo: what this machine has (its memory from /proc/meminfo; no gyroscope).
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static int memory = -1;

        /// <summary>Memory in MB.</summary>
        public static int systemMemorySize
        {
            get
            {
                if (memory < 0)
                {
                    // Without a /proc/meminfo holding a MemTotal line, the size stays 0 for good,
                    // unlike Unity, which reports the device's memory.
                    memory = 0;
                    const string info = "/proc/meminfo";
                    if (File.Exists(info))
                    {
                        var match = Regex.Match(File.ReadAllText(info), @"MemTotal:\s*(\d+)\s*kB");
                        if (match.Success)
                        {
                            memory = (int)(long.Parse(match.Groups[1].Value) / 1024);
                        }
                    }
                }
                return memory;
            }
        }

        public static bool supportsGyroscope => false;
    }
}
