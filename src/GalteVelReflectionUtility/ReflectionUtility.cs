/*
 * Keeps a process-wide registry of TypeDescriptor objects, one per System.Type. It is filled on
 * first use by scanning every type of every assembly loaded in the current AppDomain. Lookups by
 * type add a descriptor for any type the scan did not cover, so DescriptorsCount and index
 * positions can grow after initialization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GalteVelReflectionUtility
{
    public static class ReflectionUtility
    {
        private static void Init()
        {
            if (isInitialized) return;
            descriptorsByType = new Dictionary<System.Type, TypeDescriptor>();
            descriptors = new List<TypeDescriptor>();
            foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                // An assembly whose types cannot be listed is skipped silently. A failure for a
                // single type is logged, and the scan continues.
                try
                {
                    foreach (System.Type type in assembly.GetTypes())
                    {
                        try
                        {
                            AddDescriptor(type);
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogError(ex.Message + " " + ex.StackTrace);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // Set only after the whole scan, so later calls return at once.
            isInitialized = true;
        }

        private static bool isInitialized;
        private static Dictionary<System.Type, TypeDescriptor> descriptorsByType;
        private static List<TypeDescriptor> descriptors;

        private static TypeDescriptor AddDescriptor(System.Type type)
        {
            TypeDescriptor descriptor = new TypeDescriptor(type);
            // Dictionary.Add throws for a type that is already registered. Init relies on the
            // scanned types being distinct, and GetDescriptor adds a type only after a failed
            // lookup.
            descriptorsByType.Add(type, descriptor);
            descriptors.Add(descriptor);
            return descriptor;
        }

        public static int DescriptorsCount
        {
            get
            {
                Init();
                return descriptors.Count;
            }
        }

         public static TypeDescriptor GetDescriptor(Type inType)
         {
            if (inType == null)
            {
                return null;
            }

            Init();

            TypeDescriptor result = null;
            descriptorsByType.TryGetValue(inType, out result);
            // Types the scan did not return, such as constructed generic types like List<int>, are
            // created here and appended at the end of the index list.
            if (result == null)
            {
                return AddDescriptor(inType);
            }
            return result;
         }

        public static TypeDescriptor GetDescriptor<T>()
        {
            return GetDescriptor(typeof(T));
        }

        public static TypeDescriptor GetDescriptor(int inIndex)
        {
            // DescriptorsCount already runs Init, so the Init call below returns immediately.
            if (inIndex < 0 || inIndex >= DescriptorsCount)
            {
                return null;
            }

            Init();
            return descriptors[inIndex];
        }
    }
}
