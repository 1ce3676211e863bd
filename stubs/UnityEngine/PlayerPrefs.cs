// Stand-in for UnityEngine.PlayerPrefs: int, float and string values by key, kept in the file
// playerprefs.json of persistentDataPath. Host.Reset calls Load with the new folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "playerprefs.json";

        private static readonly object sync = new object();
        private static Dictionary<string, object> values;
        private static string file;

        /// <summary>Reads the values kept in folder (none if it has no file); later changes go there.</summary>
        public static void Load(string folder)
        {
            lock (sync)
            {
                file = Path.Combine(folder, FileName);
                values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    var read = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file));
                    foreach (var pair in read ?? values)
                    {
                        // Json gives whole numbers as long and others as double.
                        values[pair.Key] = pair.Value is long l ? (int)l
                            : pair.Value is double d ? (float)d
                            : pair.Value;
                    }
                }
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    Load(Application.persistentDataPath);
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                return Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (sync)
            {
                Values[key] = value;
                Write();
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static bool HasKey(string key)
        {
            lock (sync)
            {
                return Values.ContainsKey(key);
            }
        }

        /// <summary>Every change is written at once, so there is nothing left to write.</summary>
        public static void Save()
        {
            lock (sync)
            {
                Write();
            }
        }
    }
}
