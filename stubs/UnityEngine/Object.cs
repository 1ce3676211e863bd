// Stand-in for UnityEngine.Object (Unity's engine is not here): the base of everything the engine
// holds. A destroyed object compares equal to null; Destroy takes effect at the end of the frame;
// Instantiate copies the way Unity's serializer does (see CopyFields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";

        /// <summary>Set once the object is destroyed; from then on it compares equal to null.</summary>
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c && (object)c.gameObject != null)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => instanceId;

        public static implicit operator bool(Object exists) => exists != null;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull)
                return true;
            if (xNull)
                return y.destroyed;
            if (yNull)
                return x.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---- destruction ----

        /// <summary>Destroys obj at the end of the frame in which t seconds (scaled time) have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
                Host.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        /// <summary>
        /// allowDestroyingAssets is ignored and the object goes at once; Unity refuses to destroy
        /// an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);

        /// <summary>Moves the root of obj's hierarchy into the scene that loading does not unload.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // A component or a child GameObject moves its whole root into the kept scene here,
            // whereas Unity applies DontDestroyOnLoad only to root GameObjects or components on
            // them and logs a warning for any other target.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        // ---- finding ----

        private static IEnumerable<Object> ActiveObjects(Type type)
        {
            foreach (GameObject go in Host.gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => ActiveObjects(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => ActiveObjects(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => ActiveObjects(type).ToArray();

        // ---- copying ----

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, true, position, rotation);

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                if (copy is ScriptableObject)
                {
                    Host.Send(copy, "Awake");
                    Host.Send(copy, "OnEnable");
                }
                return copy;
            }

            // The copy is built inactive, so that no message runs before every field is in place.
            GameObject root = CloneTree(source, map);
            root.activeSelfField = false;
            foreach (var pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform t = root.transform, from = source.transform;
            if (worldStays)
            {
                t.localPosition = from.position;
                t.localRotation = from.rotation;
                t.localScale = from.lossyScale;
            }
            if (parent != null)
                t.SetParent(parent, worldStays);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            root.SetActive(source.activeSelf);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
            copy.activeSelfField = false;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    if (c.GetType() != typeof(Transform))
                        copy.ReplaceTransform(c.GetType());
                    map[c] = copy.transform;
                    continue;
                }
                var made = (Component)NewInstance(c.GetType());
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            copy.activeSelfField = source.activeSelf;
            return copy;
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : FormatterServices.GetUninitializedObject(type);
        }

        // The engine's own classes hold their state themselves; they are copied below.
        private static readonly HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(ScriptableObject), typeof(GameObject), typeof(StateMachineBehaviour)
        };

        /// <summary>
        /// Copies what Unity serializes: for scripts, public and [SerializeField] fields that are neither
        /// static, readonly nor [NonSerialized]; for the stand-ins' own types every such field. Values of
        /// serializable types only: references to objects of the copied hierarchy point at their copies,
        /// [Serializable] classes, lists and arrays are copied deeply. ISerializationCallbackReceiver
        /// hears OnBeforeSerialize on the original and OnAfterDeserialize on the copy.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            (from as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            if (from is Behaviour b)
                ((Behaviour)to).enabledField = b.enabledField;
            if (from is Transform t)
            {
                var d = (Transform)to;
                d.localPosition = t.localPosition;
                d.localRotation = t.localRotation;
                d.localScale = t.localScale;
            }
            for (Type type = from.GetType(); type != null && !coreTypes.Contains(type) && type != typeof(object); type = type.BaseType)
            {
                bool stub = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType))
                        continue;
                    // A private field marked only [SerializeReference] is skipped here, though
                    // Unity serializes it.
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
            (to as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>
        /// What Unity's serializer gives a new script: a serialized field left null gets an empty string,
        /// array or list, or a new instance of its [Serializable] class (so a UnityEvent field is there).
        /// </summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            for (Type type = target.GetType(); type != null && !coreTypes.Contains(type) && type != typeof(object); type = type.BaseType)
            {
                if (type.Assembly == typeof(Object).Assembly && depth == 0)
                    return;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type t = f.FieldType;
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Object).IsAssignableFrom(t) || t.IsValueType || !Serializable(t)
                        || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null)
                        continue;
                    object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : NewInstance(t);
                    f.SetValue(target, value);
                    if (depth < 6 && !(value is string) && !(value is IEnumerable))
                        FillSerializedDefaults(value, depth + 1);
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // A list of lists or an array of arrays counts as serializable here, but Unity's
            // serializer skips such nested containers, so in Unity those fields are not carried
            // over by Instantiate.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            // Unity's own value classes (AnimationCurve, Gradient, Vector3...) are serialized too.
            return (t.IsSerializable || t.Assembly == typeof(Object).Assembly) && !t.IsAbstract
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy here; Unity's serializer has no null for
            // [Serializable] classes, arrays or lists, so in Unity the copy gets a new instance or
            // an empty collection instead.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (depth >= 10)
                return null;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (value is IList list)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    result.Add(CopyValue(item, map, depth + 1));
                return result;
            }
            // The copy takes the value's runtime type; Unity stores a plain serialized field by
            // its declared type, so there a subclass instance comes back as the declared class
            // unless the field is [SerializeReference].
            object made = NewInstance(value.GetType());
            CopyFields(value, made, map, depth + 1);
            return made;
        }
    }
}
