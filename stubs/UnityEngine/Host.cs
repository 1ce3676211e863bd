// Not a Unity type: the host that does the engine's part for the start program and the tests. It holds
// the world (every GameObject), calls scripts' messages by name as Unity does, runs the frame loop
// (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, deferred Destroy) and
// keeps going when a script throws: the exception goes to Debug.LogException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Type, int> executionOrders = new Dictionary<Type, int>();

        /// <summary>Set by Application.Quit; the start stops when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// A fresh world: every object destroyed (OnDisable/OnDestroy run), no scenes registered, the first
        /// scene (named "") active, Resources empty, Time at 0, Application's paths set and PlayerPrefs
        /// read from persistentDataPath.
        /// </summary>
        public static void Reset(string persistentDataPath, string dataPath)
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            // Objects made by scripts while they were torn down go without messages.
            foreach (GameObject go in gameObjects.ToArray())
                MarkDestroyed(go);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            SceneManager.Reset();
            Time.Reset();
            QuitRequested = false;
            Application.persistentDataPath = persistentDataPath;
            Application.dataPath = dataPath;
            PlayerPrefs.Load(persistentDataPath);
            Resources.Clear();
        }

        /// <summary>SceneManager.LoadScene(name) runs build, which makes that scene's objects.</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>
        /// Makes go a prefab: out of every scene, so that none of its scripts runs and no Find sees it,
        /// while Instantiate copies it into the active scene. Make it first, then add its components.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.isAsset = true;
            go.sceneHandle = 0;
            ActivationChanged(go, was);
            return go;
        }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of the assemblies in Unity's load-type order.</summary>
        public static void RunInitializeOnLoadMethods(params Assembly[] assemblies)
        {
            var methods = assemblies.SelectMany(LoadableTypes)
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => new { m, a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() })
                .Where(x => x.a != null)
                .ToList();
            RuntimeInitializeLoadType[] order =
            {
                RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad,
                RuntimeInitializeLoadType.AfterSceneLoad
            };
            foreach (RuntimeInitializeLoadType type in order)
                foreach (var x in methods.Where(x => x.a.loadType == type))
                    Call(() => x.m.Invoke(null, null), null);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public static void Frames(int count, float deltaTime = 0.02f)
        {
            for (int i = 0; i < count; i++)
                Frame(deltaTime);
        }

        /// <summary>
        /// One frame of deltaTime seconds: Time advanced, scene loads and asset unloads asked for, Start of the scripts not
        /// started yet, FixedUpdate, Update, navigation agents' steps, Invoke calls due, coroutines, LateUpdate, coroutines waiting
        /// for the end of the frame, and the Destroy calls due.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.BeginFrame(deltaTime);
            SceneManager.RunPendingLoads();
            Resources.RunPendingUnloads();

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && Running(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            MonoBehaviour[] running = behaviours.Where(b => b.started && Running(b)).OrderBy(ExecutionOrder).ToArray();
            Time.inFixedUpdate = true;
            SendAll(running, "FixedUpdate");
            Time.inFixedUpdate = false;
            SendAll(running, "Update");
            foreach (AI.NavMeshAgent agent in Object.FindObjectsOfType<AI.NavMeshAgent>())
                agent.Step(Time.deltaTime);

            foreach (Invocation call in invokes.ToArray())
            {
                if (call.due > Time.time + Time.Tolerance || !invokes.Contains(call))
                    continue;
                if (call.repeat >= 0f)
                    call.due += call.repeat;
                else
                    invokes.Remove(call);
                if (call.owner.destroyed)
                    invokes.Remove(call);
                else if (FindMessage(call.owner.GetType(), call.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                else
                    Send(call.owner, call.method);
            }

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready)
                    c.Resume();

            SendAll(behaviours.Where(b => b.started && Running(b)).OrderBy(ExecutionOrder).ToArray(), "LateUpdate");

            foreach (Coroutine c in coroutines.Where(c => c.waitFor is WaitForEndOfFrame).ToArray())
                if (!c.done)
                    c.Resume();

            foreach (var pair in pendingDestroys.ToArray())
            {
                if (pair.Value <= Time.time + Time.Tolerance)
                {
                    pendingDestroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        private static bool Running(MonoBehaviour b) => !b.destroyed && b.enabledField && b.onEnabled;

        private static void SendAll(MonoBehaviour[] targets, string message)
        {
            foreach (MonoBehaviour b in targets)
                if (Running(b))
                    Send(b, message);
        }

        private static int ExecutionOrder(MonoBehaviour b)
        {
            Type type = b.GetType();
            if (!executionOrders.TryGetValue(type, out int order))
                executionOrders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return order;
        }

        // ---- messages ----

        /// <summary>The most derived declaration of a method by name with that many parameters, of any access.</summary>
        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameters;
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            return messages[key] = found;
        }

        /// <summary>Calls the message if the object's class has it; one that returns IEnumerator runs as a coroutine.</summary>
        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message, 0);
            if (method != null)
                Call(() =>
                {
                    if (method.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour behaviour)
                        behaviour.StartCoroutine(routine);
                }, target);
        }

        private static void Call(Action action, Object context)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, context);
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
            }
        }

        /// <summary>Awake once the object is active, then OnEnable or OnDisable to match enabled and active.</summary>
        internal static void Sync(MonoBehaviour b, bool active)
        {
            if (!b.awoken && !b.destroyed)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = !b.destroyed && b.enabledField && active;
            if (on && !b.onEnabled)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.onEnabled)
            {
                b.onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>After go's activeInHierarchy may have changed from was: wakes or puts to sleep its hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy != was)
                Activate(go, !was);
        }

        private static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed)
                    continue;
                if (!active)
                    coroutines.ForEach(r => r.done |= r.owner == b);
                if (active || b.awoken)
                    Sync(b, active);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfField)
                    Activate(child.gameObject, active);
        }

        // ---- destruction ----

        /// <summary>Destroys obj now: OnDisable and OnDestroy of its scripts, then its hierarchy goes.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj is Transform)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Activate(go, false);
                SendDestroy(go);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
                return;
            }
            if (obj is MonoBehaviour b)
            {
                coroutines.ForEach(r => r.done |= r.owner == b);
                invokes.RemoveAll(i => i.owner == b);
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            else if (obj is ScriptableObject)
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
            }
            (obj as Component)?.gameObject.components.Remove((Component)obj);
            obj.destroyed = true;
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                SendDestroy(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    invokes.RemoveAll(i => i.owner == b);
                    if (b.awoken)
                        Send(b, "OnDestroy");
                }
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            gameObjects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }
    }
}
