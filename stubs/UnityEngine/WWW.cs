// Stand-in for UnityEngine.WWW: reads a local file at once (there is no network here). Takes a plain
// path, a file:// URL, or an Android jar URL "jar:file://<apk>!/<entry>", read as the file <apk>/<entry>
// (so "jar:file://" + dataPath + "!/assets/x" is dataPath/assets/x). A missing file sets error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] data = new byte[0];

        public WWW(string url)
        {
            try
            {
                string file = LocalPath(url);
                if (file == null)
                    error = "Cannot connect to destination host";
                else if (!File.Exists(file))
                    error = "Cannot open file " + file;
                else
                    data = File.ReadAllBytes(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is UriFormatException)
            {
                error = e.Message;
            }
        }

        /// <summary>The file that url names, or null for a URL of another scheme.</summary>
        private static string LocalPath(string url)
        {
            const string jar = "jar:";
            if (url.StartsWith(jar, StringComparison.OrdinalIgnoreCase))
            {
                int bang = url.IndexOf("!/", StringComparison.Ordinal);
                string archive = LocalPath(bang < 0 ? url.Substring(jar.Length) : url.Substring(jar.Length, bang - jar.Length));
                return archive == null || bang < 0 ? archive : Path.Combine(archive, url.Substring(bang + 2));
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring("file://".Length)) : url.Substring("file:".Length);
            return url.Contains("://") ? null : url;
        }

        public string error { get; }

        public byte[] bytes => data;

        /// <summary>The file was read in the constructor.</summary>
        public override bool keepWaiting => false;
    }
}
