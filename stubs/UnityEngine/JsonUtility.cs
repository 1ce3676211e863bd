// Stand-in for UnityEngine.JsonUtility, handing on to Newtonsoft.Json with Unity's rules: the fields
// that Unity serializes (public or [SerializeField], not [NonSerialized], readonly or static; of a
// serializable type), no properties; null strings and lists written empty; references to Unity
// objects written as {"instanceID":n}; ISerializationCallbackReceiver called around each pass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Unity stops nesting serializable classes at a fixed depth; this serializer has no depth
        /// limit, and with ReferenceLoopHandling.Ignore it only skips a field that points back to
        /// an object already being written.
        /// </summary>
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        });

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// An array or list passed as obj is written here as a JSON array, because CreateContract
        /// hands arrays and lists to Newtonsoft's own contracts; Unity's JsonUtility does not
        /// serialize a top-level array or list.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var text = new StringWriter();
            using (var writer = new JsonTextWriter(text))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                serializer.Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                return serializer.Deserialize(reader, type);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                serializer.Populate(reader, objectToOverwrite);
            }
        }

        /// <summary>Which types Unity's serializer writes.</summary>
        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsElement(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            var space = type.Namespace ?? "";
            if (space.StartsWith("UnityEngine"))
            {
                return true;
            }
            if (space.StartsWith("System") || type.IsAbstract || type.IsInterface)
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElement(Type type) => !type.IsArray && !IsList(type) && IsSerializable(type);

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsObject(Type type) => typeof(Object).IsAssignableFrom(type);

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            private readonly ObjectReferenceConverter references = new ObjectReferenceConverter();

            public UnityFieldsResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType == typeof(object)
                    || objectType.IsArray || IsList(objectType))
                {
                    return base.CreateContract(objectType);
                }
                return CreateObjectContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.Converter = null;
                contract.OverrideCreator = null;
                contract.CreatorParameters.Clear();
                if (!objectType.IsValueType)
                {
                    contract.DefaultCreatorNonPublic = false;
                    contract.DefaultCreator = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? () => Activator.CreateInstance(objectType, true)
                        : () => FormatterServices.GetUninitializedObject(objectType);
                }
                contract.OnSerializingCallbacks.Clear();
                contract.OnSerializedCallbacks.Clear();
                contract.OnDeserializingCallbacks.Clear();
                contract.OnDeserializedCallbacks.Clear();
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var type = objectType; type != null && type != typeof(object) && !(type.Namespace == "UnityEngine" && IsObject(type)); type = type.BaseType)
                {
                    chain.Insert(0, type);
                }
                var members = new List<MemberInfo>();
                var names = new HashSet<string>();
                foreach (var type in chain)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly || field.IsNotSerialized || !IsSerializable(field.FieldType)
                            || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)))
                        {
                            continue;
                        }
                        if (names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var type = ((FieldInfo)member).FieldType;
                // Newtonsoft's own attributes mean nothing to Unity.
                property.PropertyName = member.Name;
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                property.Required = Required.Default;
                property.NullValueHandling = null;
                property.DefaultValueHandling = null;
                property.ShouldSerialize = null;
                property.ItemConverter = null;
                property.Converter = IsObject(type) ? references : null;
                var element = type.IsArray ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null;
                if (element != null && IsObject(element))
                {
                    property.ItemConverter = references;
                }
                // Only strings, arrays and lists are given an empty value for null here, so a null
                // field of a serializable class is written as null, whereas Unity writes such a
                // field as an object with default values.
                if (type == typeof(string) || element != null)
                {
                    property.ValueProvider = new EmptyForNull(property.ValueProvider, type);
                }
                return property;
            }
        }

        /// <summary>Unity writes a null string as "" and a null array or list as [].</summary>
        private sealed class EmptyForNull : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            public EmptyForNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                return inner.GetValue(target)
                    ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// A reference to a Unity object is written as its instance id and read back as the live object
        /// with that id (null once it is destroyed or unknown), as Unity does within one run.
        /// </summary>
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            private static readonly Dictionary<int, WeakReference> objects = new Dictionary<int, WeakReference>();

            public override bool CanConvert(Type objectType) => IsObject(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var obj = value as Object;
                int id = 0;
                if (obj != null)
                {
                    id = obj.GetInstanceID();
                    lock (objects)
                    {
                        objects[id] = new WeakReference(obj);
                    }
                }
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(id);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                var id = JObject.Load(reader).Value<int?>("instanceID") ?? 0;
                Object obj = null;
                lock (objects)
                {
                    if (objects.TryGetValue(id, out var reference))
                    {
                        obj = reference.Target as Object;
                    }
                }
                return obj != null && objectType.IsInstanceOfType(obj) ? obj : null;
            }
        }
    }
}
