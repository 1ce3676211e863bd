/*
 * Reflection utilities that read, write and inspect fields along a path of field-name and
 * list-index tokens, and that look up or create types found across the loaded assemblies. The path
 * methods walk from a root object one token at a time, and GetFieldInfoFullHierarchy resolves each
 * name up the base-type chain. SetValueByPath also records each container it passes, so that boxed
 * struct values can be written back toward the root. Type lookups share two static maps, one keyed
 * by simple name and one by implemented interface. Init fills both maps once, on the first call
 * that needs them, so assemblies loaded after that are not seen. A DataDescriptor is cached per
 * type for GetField and SetField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalteVel
{
    [System.Obsolete("Class is old. Implements reflection with crutches and unsafe stuff with name.", false)]
    public static class ReflectionHelper
    {
        /// <summary>
        /// Covers public and non-public, static and instance members. FlattenHierarchy only adds
        /// inherited public and protected statics, so private fields of base types still need the
        /// BaseType recursion below.
        /// </summary>
        private static System.Reflection.BindingFlags Flags => System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Searches type first and then each base type in turn, so a private field declared on an
        /// ancestor is also found. Returns null when type is null from the start or when the chain
        /// runs past object without a match.
        /// </summary>
        public static System.Reflection.FieldInfo GetFieldInfoFullHierarchy(string name, System.Type type)
        {
            if (type == null)
            {
                return null;
            }
            var info = type.GetField(name, Flags);
            if (info == null )
            {
                return GetFieldInfoFullHierarchy(name, type.BaseType);
            }
            return info;
        }

        /// <summary>
        /// Each token replaces obj with the next value. An index token reads that list element, the
        /// name size on a list gives its Count, and any other name reads the field found on the
        /// current value's runtime type. For tokens [items, 2, size], the result is the Count of
        /// obj.items[2] when that element is itself a list. A missing field, or a null value
        /// partway through, makes the walk throw.
        /// </summary>
        public static object GetValueByPath(object obj, ValuePath path)
        {
            for (int i = 0; i < path.Count; i++)
            {  
                // Read before the token is applied, so it is the runtime type of the container the
                // token is looked up on.
                System.Type type = obj?.GetType();
                Token token = path[i];
                if (token.IsIndex)
                {
                    obj = (obj as System.Collections.IList)[token.Index];
                }
                else
            {
                    if (obj is System.Collections.IList)
                    {
                        if (token.TokenString == "size")
                        {
                            obj = (obj as System.Collections.IList)?.Count ?? 0;
                        }
                    }
                    else 
                    {
                        obj = GetFieldInfoFullHierarchy(token.TokenString, type).GetValue(obj);
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Returns the FieldInfo of the last named field on the path rather than a value, so
        /// attribute lookups still work when the path ends in list indices.
        /// </summary>
        public static System.Reflection.FieldInfo GetFieldInfoByPath(object obj, ValuePath path)
        {
            ValuePath fieldPath = new ValuePath(path);
            int lastFieldIndex = fieldPath.Count - 1;
            // Trailing index tokens are dropped because list elements have no FieldInfo. For
            // [items, 2], lastFieldIndex falls from 1 to 0, the walk stops at items, and that list
            // field is returned. Index 0 is never dropped.
            while (lastFieldIndex >  0 && fieldPath[lastFieldIndex].IsIndex)
            {
                lastFieldIndex--;
            }

            System.Reflection.FieldInfo field = null;
            for (int i = 0; i <= lastFieldIndex; i++)
            {  
                System.Type type = obj?.GetType();
                Token token = fieldPath[i];
                if (token.IsIndex)
                {
                    obj = (obj as System.Collections.IList)[token.Index];
                }
                else
            {
                    if (obj is System.Collections.IList)
                    {
                        if (token.TokenString == "size")
                        {
                            obj = (obj as System.Collections.IList)?.Count ?? 0;
                        }
                    }
                    else 
                    {
                        // The FieldInfo is kept and obj is advanced to the field's value, so a later
                        // token is looked up on that value.
                        field = GetFieldInfoFullHierarchy(token.TokenString, type);
                        // A missing field leaves obj and type null for later steps, where further
                        // name lookups also return null.
                        obj = field?.GetValue(obj);
                    }
                }
            }

            return field;
        }

        /// <summary>
        /// Returns the field's attributes, including inherited ones. When the path leads to no
        /// field it returns an empty array, so callers can iterate without a null check.
        /// </summary>
        public static object[] GetFieldAttributesByPath(object obj, ValuePath path)
        {
            var field = GetFieldInfoByPath(obj, path);
            if (field == null)
            {
                return new object[]{};
            }
            return field.GetCustomAttributes(true);
        }

        /// <summary>
        /// Walks every token but the last and saves each container in parents, so parents[i] is the
        /// object that path[i] was applied to. The last token is then assigned on the container
        /// reached, and the loop after that copies struct values back toward the root.
        /// </summary>
        public static void SetValueByPath(object obj, object value, ValuePath path)
        {
            var parents = new List<object>();
            for (int i = 0; i < path.Count - 1; i++)
            {  
                System.Type type = obj?.GetType();
                parents.Add(obj);
                Token token = path[i];
                if (token.IsIndex)
                {
                    obj = (obj as System.Collections.IList)[token.Index];
                }
                else
                {
                    if (obj is System.Collections.IList)
                    {
                        if (token.TokenString == "size")
                        {
                            obj = (obj as System.Collections.IList)?.Count ?? 0;
                        }
                    }
                    else 
            {
                        obj = GetFieldInfoFullHierarchy(token.TokenString, type).GetValue(obj);
                    }
                }
            }
            var last_token = path[path.Count-1];
            if (last_token.IsIndex)
            {
                (obj as System.Collections.IList)[last_token.Index] = value;
            }
            else 
            {
                // Uses the runtime type of the container reached by the walk. A value-type
                // container is a boxed copy, so it is written back up the path below.
                GetFieldInfoFullHierarchy(last_token.TokenString, obj.GetType()).SetValue(obj, value);
            }
            // A struct read through reflection is a boxed copy. After it changes, the copy must be
            // stored into its parent, and this repeats until a reference-type container is
            // reached, which already holds the change. For [a, pos, x], with pos a struct inside a
            // class a, x is set on the boxed pos. That box is stored into a's pos field, and the
            // loop then stops at a.
            for (int i = path.Count - 2; i >= 0; i--)
            {
                if (obj == null || !obj.GetType().IsValueType)
                {
                    break;
                }
                var parent = parents[i];
                if (path[i].IsIndex)
                {
                    (parent as System.Collections.IList)[path[i].Index] = obj;
                }
                else if (parent is System.Collections.IList)
                {
                    // A named step on a list, such as size, has no slot to store into, so
                    // write-back stops here.
                    break;
                }
                else
                {
                    GetFieldInfoFullHierarchy(path[i].TokenString, parent.GetType()).SetValue(parent, obj);
                }
                obj = parent;
            }
        }

        /// <summary>
        /// Holds one DataDescriptor per type. Entries are filled on first request and never
        /// removed.
        /// </summary>
        private static Dictionary<System.Type, DataDescriptor> descriptors = new Dictionary<System.Type, DataDescriptor>();

        public static DataDescriptor GetDescriptorFor(System.Type type)
        {
            DataDescriptor result = null;

            // Get a descriptor from the cache.
            if (!descriptors.TryGetValue(type, out result))
            {
                // Generate a new descriptor.
                result = new DataDescriptor(type);

                // Add it to the cache.
                descriptors.Add(type, result);
            }

            return result;
        }

        /// <summary>
        /// The descriptor is chosen by the compile-time type T, not by the runtime type of owner.
        /// </summary>
        public static object GetField<T>(string name, T owner)
        {
            return GetDescriptorFor(typeof(T)).GetFieldInfo(name).GetValue(owner);
        }

        public static void SetField<T>(string name, T owner, object value)
        {
            GetDescriptorFor(typeof(T)).GetFieldInfo(name).SetValue(owner, value);
        }

        /// <summary>
        /// Requires an exact match on parameter types and uses the shared Flags. Returns null when
        /// no method has those parameter types.
        /// </summary>
        public static System.Reflection.MethodInfo GetMethod(System.Type type, string name, params System.Type[] parametersTypes)
        {
            return type.GetMethod(name, Flags, null, parametersTypes, null);
        }

        /// <summary>
        /// Unlike GetFieldInfoFullHierarchy, this looks only at this type and its inherited public
        /// members, so a private field of a base type gives null.
        /// </summary>
        public static System.Reflection.FieldInfo GetFieldInfo(System.Type type, string name)
        {
            return type.GetField(name, Flags);
        } 
        
        public static System.Reflection.FieldInfo GetFieldInfo<T>(string name)
        {
            return typeof(T).GetField(name, Flags);
        }

        public static List<System.Type> GetDerivedClasses<T>()
        {
            return GetDerivedClasses(typeof(T));
        }

        /// <summary>
        /// Counts BaseType steps from derived up to parent. The result is 0 for the same type and
        /// -1 when derived does not inherit from parent. With C deriving from B and B from A,
        /// GetInheritenceDistance(A, C) is 2. The IsSubclassOf check ensures the loop reaches
        /// parent.
        /// </summary>
        public static int GetInheritenceDistance(System.Type parent, System.Type derived)
        {
            if (parent == derived)
            {
                return 0;
            }

            bool is_subclass = derived.IsSubclassOf(parent);
            if (!is_subclass)
            {
                return -1;
            }
            
            System.Type cur = derived;
            int res = 0;
            
            while (cur != parent)
            {
                cur = cur.BaseType;
                res++;
            }
            
            return res;
        }

        /// <summary>
        /// Scans every type cached by Init, so only types from assemblies loaded at that time are
        /// seen. inType itself is left out, because IsSubclassOf is false for a type and itself.
        /// The HashSet gives the returned list no defined order.
        /// </summary>
        public static List<System.Type> GetDerivedClasses(this System.Type inType)
        {
            if (!isInitialized)
            {
                Init();
            }

            var type = inType;
            HashSet<System.Type> derivedTypesHash = new HashSet<System.Type>();
            foreach(var list in typesByName.Values)
            {
                foreach (var t in list)
                {
                    if (!derivedTypesHash.Contains(t))
                    {
                        if (t.IsSubclassOf(type))
                        {
                            derivedTypesHash.Add(t);
                        }
                    }
                }
            }
            return derivedTypesHash.ToList();
        }

        [System.Obsolete()]
        public static T[] GetAttributes<T>(this System.Type type, bool inherit) where T : System.Attribute
        {
            // Casts the attribute array with as, so the result is null if the runtime array is not
            // typed as T[].
            return type.GetCustomAttributes(typeof(T), inherit) as T[];
        }

        [System.Obsolete()]
        public static T[] GetAttributes<T, S>(bool inherit) where T : System.Attribute
        {
            return typeof(S).GetAttributes<T>(inherit);
        }

        /// <summary>
        /// Returns the first matching attribute, or null when there is none.
        /// </summary>
        [System.Obsolete()]
        public static T GetAttribute<T>(this System.Type type, bool inherit) where T : System.Attribute
        {
            T[] attributes = GetAttributes<T>(type, inherit);
            if (attributes.Length == 0)
            {
                return null;
            }
            return attributes[0];
        }
        
        [System.Obsolete()]
        public static T GetAttribute<T, S>(bool inherit) where T : System.Attribute
        {
            return typeof(S).GetAttribute<T>(inherit);
        }

        /// <summary>
        /// Scans the loaded assemblies rather than the Init cache. The query is deferred, so the
        /// scan runs again each time the result is enumerated.
        /// </summary>
        public static IEnumerable<System.Type> GetTypesWithAttribute<TAttribute>(bool inherit) where TAttribute : System.Attribute
        {
            return System.AppDomain.CurrentDomain.GetAssemblies() 
                .SelectMany(a => a.GetTypes(), (a, t) => new { Assembly = a, Type = t })
                .Where(a => a.Type.IsDefined(typeof(TAttribute), inherit))
                .Select(a => a.Type);
        }

        /// <summary>
        /// Looks up the simple Type.Name without its namespace. With several types of that name, it
        /// returns the first one registered, in the assembly order Init saw.
        /// </summary>
        public static System.Type GetType(string name)
        {
            if (!isInitialized)
            {
                Init();
            }

            List<System.Type> types = null;
            if (typesByName.TryGetValue(name, out types))
            {
                if (types.Count == 0)
                {
                    return null;
                }
                return types[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it changes later results. An
        /// interface that no cached type implements gives a new empty list. Entries can include
        /// abstract classes, and for a base interface also the interfaces that extend it, since
        /// Init records whatever GetInterfaces reports.
        /// </summary>
        public static List<System.Type> GetTypesImplementingInterface(System.Type type)
        {
            if (!isInitialized)
            {
                Init();
            }

            List<System.Type> types = null;
            if (typesByInterfaces.TryGetValue(type, out types))
            {
                if (types.Count == 0)
                {
                    return new List<System.Type>();
                }
                return types;
            }
            return new List<System.Type>();
        }

        public static System.Type GetTypeImplementingInterface(System.Type type)
        {
            if (!isInitialized)
            {
                Init();
            }

            List<System.Type> types = GetTypesImplementingInterface(type);
            if (types.Count == 0)
            {
                return null;
            }
            return types[0];
        }

        /// <summary>
        /// The name goes through GetType first, so it must be the simple name of the interface
        /// itself.
        /// </summary>
        public static System.Type GetTypeImplementingInterface(string type)
        {
            if (!isInitialized)
            {
                Init();
            }

            return GetTypeImplementingInterface(GetType(type));
        }

        /// <summary>
        /// When byType is true, this creates the type named typeName; when it is false, it creates
        /// the first type implementing the interface of that name. The constructor is chosen by the
        /// runtime types of parameters, so a null argument throws at x.GetType(). Any exception,
        /// including an unknown name or a missing constructor, is logged with its stack trace and
        /// null is returned.
        /// </summary>
        private static object CreateInstance(string typeName, bool byType, params object[] parameters)
        {
            try
            {
                System.Type type = byType ? GetType(typeName) : GetTypeImplementingInterface(typeName);
                System.Reflection.ConstructorInfo constructor = type.GetConstructor(System.Array.ConvertAll(parameters, x => x.GetType()));
                return constructor.Invoke(parameters);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + " " + e.StackTrace);
            }

            return null;
        }

        public static object CreateInstance(string typeName, params object[] parameters)
        {
            return CreateInstance(typeName, true, parameters);
        }

        /// <summary>
        /// Looks T up by its simple name only. Another type sharing that name can be built instead,
        /// in which case the cast fails, the error is logged and default(T) is returned.
        /// </summary>
        public static T CreateInstance<T>(params object[] parameters)
        {
            try
            {
                return (T)CreateInstance(typeof(T).Name, parameters);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + " " + e.StackTrace);
            }

            return default(T);
        }

        public static object CreateInstanceImplementingInterface(string typeName, params object[] parameters)
        {
            return CreateInstance(typeName, false, parameters);
        }

        /// <summary>
        /// Treats T as the interface and creates the first cached type implementing an interface
        /// named like T.
        /// </summary>
        public static T CreateInstanceImplementingInterface<T>(params object[] parameters)
        {
            try
            {
                return (T)CreateInstanceImplementingInterface(typeof(T).Name, parameters);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + " " + e.StackTrace);
            }

            return default(T);
        }

        public static System.Type GetTypeImplementingInterface<T>()
        {
            return GetTypeImplementingInterface(typeof(T));
        }

        public static List<System.Type> GetTypesImplementingInterface<T>()
        {
            return GetTypesImplementingInterface(typeof(T));
        }

        /// <summary>
        /// Fills both maps from every assembly loaded at this moment. An assembly whose GetTypes
        /// throws is logged and skipped as a whole. The flag is set only after all assemblies are
        /// processed.
        /// </summary>
        private static void Init()
        {
            foreach (System.Reflection.Assembly assemblyInfo in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    foreach (System.Type type in assemblyInfo.GetTypes())
                    {
                        AddType(type);
                        Type[] interfaces = type.GetInterfaces();
                        foreach (Type interfaceType in interfaces)
                        {
                            AddInterface(interfaceType, type);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log($"Failed to get types for {assemblyInfo.FullName} {e.Message} {e.StackTrace}");
                }
            }
            isInitialized = true;
        }

        private static void AddType(System.Type type)
        {
            List<System.Type> types = null;
            if (!typesByName.TryGetValue(type.Name, out types))
            {
                types = new List<Type>();
                typesByName.Add(type.Name, types);
            }
            types.Add(type);
        }

        private static void AddInterface(System.Type interfaceType, System.Type realType)
        {
            List<System.Type> types = null;
            if (!typesByInterfaces.TryGetValue(interfaceType, out types))
            {
                types = new List<Type>();
                typesByInterfaces.Add(interfaceType, types);
            }
            types.Add(realType);
        }
        /// <summary>
        /// Maps a simple type name to every type with that name. A name holds several entries when
        /// types in different namespaces or assemblies share it.
        /// </summary>
        private static Dictionary<string, List<System.Type>> typesByName = new Dictionary<string, List<System.Type>>();

        /// <summary>
        /// Maps each interface to the types that list it among their interfaces, in the order they
        /// were found.
        /// </summary>
        private static Dictionary<System.Type, List<System.Type>> typesByInterfaces = new Dictionary<System.Type, List<Type>>();

        /// <summary>
        /// Every lookup method checks this flag first, so the maps are built lazily on first use.
        /// </summary>
        private static bool isInitialized = false;
    }

    
    
}
