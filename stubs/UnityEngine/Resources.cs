// Stand-in for UnityEngine.Resources: the assets under a Resources folder, here a registry that the
// start or a test fills with Resources.Register (not a Unity member). A path with nothing registered
// gives null, or an empty array, as Unity does for a missing asset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        private static readonly List<AsyncOperation> unloads = new List<AsyncOperation>();

        /// <summary>Makes asset loadable at path (relative to a Resources folder, no extension, e.g. "Quests/Intro").</summary>
        public static void Register(string path, Object asset)
        {
            assets.Add(new KeyValuePair<string, Object>(Normalize(path), asset));
        }

        /// <summary>Forgets every registered asset and pending unload (Host.Reset).</summary>
        internal static void Clear()
        {
            assets.Clear();
            unloads.Clear();
        }

        private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>The asset as a T: itself, or for a component type the component on a GameObject asset.</summary>
        private static T As<T>(Object asset) where T : Object
        {
            if (asset == null)
                return null;
            if (asset is T typed)
                return typed;
            return typeof(Component).IsAssignableFrom(typeof(T)) && asset is GameObject go ? (T)(Object)go.GetComponent(typeof(T)) : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            path = Normalize(path);
            return assets.Where(a => string.Equals(a.Key, path, StringComparison.OrdinalIgnoreCase))
                .Select(a => As<T>(a.Value)).FirstOrDefault(a => a != null);
        }

        /// <summary>The assets of type T in the folder path and its subfolders (or the asset at path itself).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            return assets.Where(a => path.Length == 0 || string.Equals(a.Key, path, StringComparison.OrdinalIgnoreCase)
                    || a.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                .Select(a => As<T>(a.Value)).Where(a => a != null).ToArray();
        }

        /// <summary>Every object that is not destroyed, active or not, in a scene or an asset (registered or a prefab).</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            var seen = new HashSet<Object>();
            void Add(Object obj)
            {
                if (obj is T typed && obj != null && seen.Add(obj))
                    found.Add(typed);
            }
            foreach (GameObject go in Host.gameObjects.ToArray())
            {
                Add(go);
                foreach (Component c in go.components.ToArray())
                    Add(c);
            }
            foreach (var asset in assets)
                Add(asset.Value);
            return found.ToArray();
        }

        /// <summary>Nothing is held that is not used, yet as in Unity the operation is done only in a later frame.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            unloads.Add(operation);
            return operation;
        }

        /// <summary>Ends the unloads asked for before this frame (the host calls it as a frame begins).</summary>
        internal static void RunPendingUnloads()
        {
            AsyncOperation[] operations = unloads.ToArray();
            unloads.Clear();
            foreach (AsyncOperation operation in operations)
                operation.Complete();
        }
    }
}
