// Stand-in for UnityEngine.GameObject (Unity's engine is not here): a named object in a scene holding
// its components, the first of which is its Transform. Activation sends Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        /// <summary>Handle of the scene of a root object (a child is in its root's scene).</summary>
        internal int sceneHandle;

        /// <summary>A prefab made by Host.MakePrefab: out of every scene, never active.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = SceneManager.CreationHandle;
            Attach(new Transform());
            Host.gameObjects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is kept as a tag here. Unity throws a UnityException when a tag the project
        /// has not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here. Unity takes only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        public Scene scene => new Scene(transform.root.gameObject.sceneHandle);

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                for (; t.parent != null; t = t.parent)
                    if (!t.gameObject.activeSelfField)
                        return false;
                return t.gameObject.activeSelfField && !t.gameObject.isAsset;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            Host.ActivationChanged(this, was);
        }

        // ---- components ----

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Host.behaviours.Add(behaviour);
        }

        /// <summary>A RectTransform (or other Transform) takes the Transform's place, as in Unity.</summary>
        internal Transform ReplaceTransform(Type type)
        {
            Transform old = transform;
            var made = (Transform)Activator.CreateInstance(type, true);
            made.gameObject = this;
            made.localPosition = old.localPosition;
            made.localRotation = old.localRotation;
            made.localScale = old.localScale;
            made.parentField = old.parentField;
            if (old.parentField != null)
                old.parentField.children[old.parentField.children.IndexOf(old)] = made;
            made.children.AddRange(old.children);
            foreach (Transform child in made.children)
                child.parentField = made;
            components[0] = made;
            old.destroyed = true;
            return made;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == transform.GetType() ? null : ReplaceTransform(componentType);
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                    if (type != null && GetComponent(type) == null)
                        AddComponent(type);
            var component = (Component)Activator.CreateInstance(componentType, true);
            Object.FillSerializedDefaults(component);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                Host.Sync(behaviour, true);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(components.OfType<T>());
        }

        // Depth first from this object; without includeInactive only active objects count.
        private IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (Component c in components.ToArray())
                yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(includeInactive))
                    yield return c;
        }

        private IEnumerable<Component> InParent(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToArray())
                        yield return c;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().FirstOrDefault();

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => InChildren(includeInactive).FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => InChildren(includeInactive).Where(type.IsInstanceOfType).ToArray();

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(InChildren(includeInactive).OfType<T>());
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => InParent(includeInactive).OfType<T>().FirstOrDefault();

        public Component GetComponentInParent(Type type, bool includeInactive = false)
            => InParent(includeInactive).FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(includeInactive).OfType<T>().ToArray();

        // ---- finding ----

        private static IEnumerable<GameObject> Active() => Host.gameObjects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy);

        /// <summary>An active object by name, or by a path of names ("a/b"; "/a/b" from a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Active())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && parts[i] == t.name && (i > 0 || parts[0].Length > 0))
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 || (i == 0 && parts[0].Length == 0 && t == null))
                    return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException. FindGameObjectsWithTag below does the same.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(g => g.tag == tag).ToArray();

        /// <summary>Calls the method of that name, taking no argument, on every script of the object.</summary>
        public void SendMessage(string methodName) => SendMessage(methodName, null, Type.EmptyTypes);

        /// <summary>Calls the method of that name, taking the value, on every script of the object (as
        /// physics sends OnTriggerEnter with the other collider).</summary>
        public void SendMessage(string methodName, object value) => SendMessage(methodName, new[] { value }, new[] { value.GetType() });

        /// <summary>
        /// With no receiver this always logs an error, because no SendMessageOptions can be passed.
        /// Unity stays silent with DontRequireReceiver and logs only under RequireReceiver.
        /// </summary>
        private void SendMessage(string methodName, object[] arguments, Type[] types)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                var method = component is MonoBehaviour ? component.GetType().GetMethod(methodName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, types, null) : null;
                if (method != null)
                {
                    method.Invoke(component, arguments);
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
