/*
 * Keeps a static registry from persistent string IDs to scene objects, so serialized references
 * can resolve those IDs at runtime. A hidden keeper object, created before the first scene loads
 * and kept across loads, rebuilds the registry on scene load and prunes it on unload. Startup,
 * each rebuild and each prune increment a shared state counter. SceneObjectReference compares
 * against that counter to decide when to look up its cached object again.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

namespace GalteVel
{
    [DisallowMultipleComponent, ExecuteInEditMode]
    public class SceneObject : MonoBehaviour
    {
        class SceneObjectsKeeper : MonoBehaviour
        {
            internal void AddSceneObjects()
            {
                if (initialized) return;

                objects.Clear();
                // FindObjectsOfTypeAll also returns inactive objects and prefab assets; the
                // scene-validity filter drops the assets, which belong to no scene.
                List<SceneObject> allObjects = new List<SceneObject>(Resources.FindObjectsOfTypeAll<SceneObject>());
                allObjects.RemoveAll(x => { return !x.gameObject.scene.IsValid(); });
                foreach (var item in allObjects)
                {
                    // Dictionary.Add throws on a repeated ID, which aborts the rebuild before
                    // initialized is set.
                    objects.Add(item.id, item);
                }

                initialized = true;
                state++;
            }
            void Awake()
            {
                SceneManager.sceneLoaded += new UnityAction<Scene, LoadSceneMode>((scene, mode) =>
                {
                    AddSceneObjects();
                });
                SceneManager.sceneUnloaded += new UnityAction<Scene>((scene) =>
                 {
                     // Clearing initialized makes the next scene load or GetObject call rebuild
                     // the whole registry.
                     initialized = false;
                     List<string> toBeDeleted = new List<string>();
                     foreach (var item in objects)
                     {
                         // Destroyed objects compare equal to null under Unity's equality, so they
                         // are pruned along with the unloaded scene's objects.
                         if (item.Value == null || item.Value.gameObject.scene == scene)
                         {
                             toBeDeleted.Add(item.Key);
                         }
                     }
                     foreach (var item in toBeDeleted)
                     {
                         objects.Remove(item);
                     }
                     state++;
                 });
            }
        }

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            GameObject keeper = new GameObject("Scene objects keeper") { hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector };
            keeper.AddComponent<SceneObjectsKeeper>();
            DontDestroyOnLoad(keeper);
            state++;
        }

        [SerializeField, HideInInspector]
        string id;
        static bool initialized = false;
        static int state = 0;

        static Dictionary<string, SceneObject> objects = new Dictionary<string, SceneObject>();
        public string Id
        {
            get
            {
                return id;
            }
        }

        public static int State { get => state; }

        public static GameObject GetObject(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            if(!initialized)
            {
                // The keeper created in Init performs the lazy rebuild before the lookup.
                FindObjectOfType<SceneObjectsKeeper>().AddSceneObjects();
            }
            SceneObject value = null;
            if (!objects.TryGetValue(id, out value))
            {
                return null;
            }
            if(value != null)
                return value.gameObject;
            return null;
        }

        void OnDestroy()
        {
            // Removal leaves State unchanged, so references keep their cached object, which Unity
            // reports as null once destroyed.
            objects.Remove(id);
        }
    }
    [System.Serializable]
    public class SceneObjectReference
    {
        [SerializeField, JsonProperty]
        SceneReference scene;

        [SerializeField, JsonProperty]
        string id;

        GameObject cachedObject;
        /// <summary>
        /// Starting at -1 forces a lookup on first access, since State begins at 0 and only
        /// increases.
        /// </summary>
        int stateWhileFethed = -1;
        [JsonIgnore]
        public GameObject Object
        {
            get
            {
                if(stateWhileFethed != SceneObject.State)
                {
                    cachedObject = SceneObject.GetObject(id);
                    stateWhileFethed = SceneObject.State;
                }
                return cachedObject;
            }
        }
    }
}
