/*
 * Builds the list of methods visible on a described type. It takes the type's own declared
 * methods, instance and static, public and non-public, and then the methods from each base type's
 * MethodsInfo. Descriptors are read by index, and out-of-range indices give null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GalteVelReflectionUtility
{
    public class MethodsInfo
    {
        private readonly TypeDescriptor typeDescriptor;
        /// <summary>
        /// Kept alongside descriptors: every base-type method appended to descriptors is appended
        /// here too.
        /// </summary>
        private List<System.Reflection.MethodInfo> infos;

        public int MethodsCount
        {
            get
            {
                return this.descriptors.Count;
            }
        }

        public MethodDescriptor GetMethodDescriptor(int inIndex)
        {
            if (inIndex < 0 || inIndex >= this.MethodsCount)
            {
                return null;
            }

            return this.descriptors[inIndex];
        }

        private static BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        private List<MethodDescriptor> descriptors = new List<MethodDescriptor>();
        internal MethodsInfo(TypeDescriptor inDescriptor)
        {
            typeDescriptor = inDescriptor;
            infos = new List<System.Reflection.MethodInfo>(typeDescriptor.Type.GetMethods(flags));
            for (int i = 0; i < this.infos.Count; ++i)
            {
                MethodDescriptor methodDescriptor = new MethodDescriptor(infos[i]);
                if (!this.descriptors.Contains(methodDescriptor))
                {
                    this.descriptors.Add(methodDescriptor);
                }
            }

            // Add methods of base types.
            for (int i = 0; i < typeDescriptor.BaseTypesInfo.BaseTypesCount; ++i)
            {
                // An override declared on this type and the base declaration it overrides are
                // separate MethodInfo objects, so both appear in the list, with this type's own
                // method first.
                MethodsInfo baseMethodsInfo = typeDescriptor.BaseTypesInfo.GetBaseDescriptor(i).MethodsInfo;
                for (int j = 0; j < baseMethodsInfo.MethodsCount; ++j)
                {
                    MethodDescriptor methodDescriptor = baseMethodsInfo.GetMethodDescriptor(j);
                    // MethodDescriptor does not override Equals, so Contains compares references.
                    // A base descriptor is skipped only if that same instance is already in the
                    // list.
                    if (!this.descriptors.Contains(methodDescriptor))
                    {
                        this.descriptors.Add(methodDescriptor);
                        this.infos.Add(methodDescriptor.Info);
                    }
                }
            }
        }
    }
}
