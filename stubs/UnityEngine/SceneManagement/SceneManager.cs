// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity's engine is not here). Scenes are not
// read from files: loading a scene runs the builder registered for its name with Host.RegisterScene
// (none: the scene is empty). As in Unity, a load takes effect at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public int buildIndex = -1;
            public bool loaded;
        }

        internal const int DontDestroyHandle = -1;

        private static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        private static readonly List<KeyValuePair<string, Action>> registered = new List<KeyValuePair<string, Action>>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        private static int activeHandle;
        private static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>The scene into which new objects go.</summary>
        internal static int CreationHandle => activeHandle;

        internal static SceneData Find(int handle) => scenes.TryGetValue(handle, out SceneData data) ? data : null;

        /// <summary>No registered scenes, no handlers; one empty scene named "" is loaded and active.</summary>
        internal static void Reset()
        {
            scenes.Clear();
            registered.Clear();
            pending.Clear();
            pendingOperations.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            scenes[DontDestroyHandle] = new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad", path = "", loaded = true };
            activeHandle = nextHandle = 1;
            scenes[1] = new SceneData { handle = 1, name = "", path = "", loaded = true };
        }

        internal static void Register(string name, Action build)
        {
            int index = registered.FindIndex(r => r.Key == name);
            if (index >= 0)
                registered[index] = new KeyValuePair<string, Action>(name, build);
            else
                registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static int sceneCount => scenes.Count(s => s.Key != DontDestroyHandle);

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static Scene GetSceneByName(string name)
        {
            SceneData data = scenes.Values.FirstOrDefault(s => s.handle != DontDestroyHandle && (s.name == name || s.path == name));
            return new Scene(data?.handle ?? 0);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Build indices here are positions in the registration order, not Unity's build
            // settings list; registering a name again keeps its place and so its index.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= registered.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene build index " + sceneBuildIndex);
                return null;
            }
            return LoadSceneAsync(registered[sceneBuildIndex].Key, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An operation is returned even for a name with no builder, unlike Unity, which logs
            // an error and returns null for a scene it cannot load.
            var operation = new AsyncOperation();
            pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
            pendingOperations.Add(operation);
            return operation;
        }

        /// <summary>Runs the loads asked for before this frame (the host calls it as a frame begins).</summary>
        internal static void RunPendingLoads()
        {
            var loads = pending.ToArray();
            var operations = pendingOperations.ToArray();
            pending.Clear();
            pendingOperations.Clear();
            for (int i = 0; i < loads.Length; i++)
            {
                Load(loads[i].Key, loads[i].Value);
                operations[i].Complete();
            }
        }

        private static void Load(string nameOrPath, LoadSceneMode mode)
        {
            // Only the last path part, less .unity, picks the builder, so folders are ignored,
            // unlike Unity, where a full path can choose between scenes of one name.
            string name = nameOrPath.Substring(nameOrPath.LastIndexOf('/') + 1);
            if (name.EndsWith(".unity"))
                name = name.Substring(0, name.Length - ".unity".Length);
            int index = registered.FindIndex(r => r.Key == name);
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Host.gameObjects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.isAsset && go.sceneHandle != DontDestroyHandle)
                        Host.DestroyNow(go);
                foreach (SceneData unloaded in scenes.Values.Where(s => s.handle != DontDestroyHandle).ToArray())
                {
                    unloaded.loaded = false;
                    Raise(sceneUnloaded, h => h(new Scene(unloaded.handle)));
                    scenes.Remove(unloaded.handle);
                }
            }
            var data = new SceneData { handle = ++nextHandle, name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = index };
            scenes[data.handle] = data;
            var scene = new Scene(data.handle);
            int before = activeHandle;
            activeHandle = data.handle;
            // A builder that throws is only logged: the scene still ends up loaded, keeps the
            // objects made before the exception, and the events still fire.
            try
            {
                if (index >= 0)
                    registered[index].Value?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            data.loaded = true;
            if (mode == LoadSceneMode.Single)
                Raise(activeSceneChanged, h => h(old, scene));
            else
                activeHandle = before;
            Raise(sceneLoaded, h => h(scene, mode));
        }

        // Each handler is called on its own; an exception is logged and the others still run.
        private static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null)
                return;
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    call((T)handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
