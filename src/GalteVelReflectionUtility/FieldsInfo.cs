/*
 * Collects the fields visible on a described type and indexes them three ways: by position, by
 * field name and by field type. The constructor gathers the type's own declared fields first, then
 * appends the entries of each base type's FieldsInfo, reached through
 * TypeDescriptor.BaseTypesInfo. Building one FieldsInfo therefore builds those of its base types
 * too, through their lazy FieldsInfo properties. After construction all lookups only read lists
 * filled in the constructor, and out-of-range or unknown requests return null or zero rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GalteVelReflectionUtility
{
    public class FieldsInfo
    {
        /// <summary>
        /// Ordered list of every descriptor: own fields first in reflection order, then base-type
        /// fields. Indices passed to GetFieldDescriptor(int) refer to this list.
        /// </summary>
        private List<FieldDescriptor> fieldInfos = new List<FieldDescriptor>();
        private TypeDescriptor typeDescriptor;
        private System.Reflection.FieldInfo[] infos;
        /// <summary>
        /// One map keyed by both field name (string) and field type (System.Type). A string key
        /// never equals a Type key, so the two indexes share one dictionary without clashing. Each
        /// list keeps the order of fieldInfos.
        /// </summary>
        private Dictionary<object, List<FieldDescriptor>> descriptors = new Dictionary<object, List<FieldDescriptor>>();

        public TypeDescriptor Descriptor
        {
            get
            {
                return typeDescriptor;
            }
        }

		public int FieldDescriptorsCount 
		{
			get 
			{
				return this.fieldInfos.Count;
			}
		}

        /// <summary>
        /// Returns null, not an empty list, for a key that was never added; callers treat that as
        /// zero fields.
        /// </summary>
        private List<FieldDescriptor> GetList(object inKey)
        {
            List<FieldDescriptor> result = null;
            descriptors.TryGetValue(inKey, out result);

            return result;
        }

        public FieldDescriptor GetFieldDescriptor(int inIndex)
        {
            if (inIndex < 0 || inIndex >= FieldDescriptorsCount)
            {
                return null;
            }

            return fieldInfos[inIndex];
        }

        private int GetFieldsCountInternal(object inKey)
        {
            List<FieldDescriptor> list = GetList(inKey);
            return list != null ? list.Count : 0;
        }

        public int GetFieldsCount(string inName)
        {
            return GetFieldsCountInternal(inName);
        }

        public int GetFieldsCount(System.Type inType)
        {
            return GetFieldsCountInternal(inType);
        }

        /// <summary>
        /// The index picks among several fields that share a name or type. Out-of-range indices and
        /// unknown keys both give null.
        /// </summary>
        private FieldDescriptor GetFieldDescriptorInternal(object inKey, int inIndex = 0)
        {
            if (inIndex < 0)
            {
                return null;
            }

            List<FieldDescriptor> list = GetList(inKey);
            if (list == null)
            {
                return null;
            }

            if (inIndex >= list.Count)
            {
                return null;
            }

            return list[inIndex];
        }

        public FieldDescriptor GetFieldDescriptor(string inName, int inIndex = 0)
        {
            return GetFieldDescriptorInternal(inName, inIndex);
        }

        public FieldDescriptor GetFieldDescriptor(System.Type inType, int inIndex = 0)
        {
            return GetFieldDescriptorInternal(inType, inIndex);
        }

        /// <summary>
        /// Static field initializers run before the first instance is constructed, so these flags
        /// are ready inside the constructor. DeclaredOnly is added at the call site, so inherited
        /// fields come only from the base descriptors.
        /// </summary>
        private static BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        public FieldsInfo(TypeDescriptor inDescriptor)
        {
            typeDescriptor = inDescriptor;
            // Instance and static, public and non-public fields declared on this type.
            infos = typeDescriptor.Type.GetFields(flags | System.Reflection.BindingFlags.DeclaredOnly);
            for (int i = 0; i < infos.Length; ++i)
            {
                System.Reflection.FieldInfo info = infos[i];
                this.fieldInfos.Add(new FieldDescriptor(info));
            }

            // Add fields of base types.
            for (int i = 0; i < typeDescriptor.BaseTypesInfo.BaseTypesCount; ++i)
            {
                // Base fields come from the base type's cached FieldsInfo, so FieldDescriptor
                // instances are shared between levels rather than reflected again.
                TypeDescriptor baseDescriptor = typeDescriptor.BaseTypesInfo.GetBaseDescriptor(i);
                for (int j = 0; j < baseDescriptor.FieldsInfo.FieldDescriptorsCount; ++j)
                {
                    FieldDescriptor fieldDescriptor = baseDescriptor.FieldsInfo.GetFieldDescriptor(j);
                    // FieldDescriptor does not override Equals, so this check compares references
                    // only; own fields are reflected with DeclaredOnly, so no base field is
                    // already present as a separate FieldDescriptor.
                    if (!this.fieldInfos.Contains(fieldDescriptor))
                    {
                        this.fieldInfos.Add(fieldDescriptor);
                    }
                }
            }

            // Example: if class B declares int x and its base A also declares int x, then the key
            // "x" and the key typeof(int) each get two entries, B's field at index 0 and A's at
            // index 1, because own fields were added first.
            for (int i = 0; i < this.fieldInfos.Count; ++i)
            {
                FieldDescriptor fieldDescriptor = this.fieldInfos[i];
                List<FieldDescriptor> byName = null;
                if (!descriptors.TryGetValue(fieldDescriptor.Info.Name, out byName))
                {
                    byName = new List<FieldDescriptor>();
                    descriptors.Add(fieldDescriptor.Info.Name, byName);
                }

                Type type = fieldDescriptor.Info.FieldType;
                List<FieldDescriptor> byType = null;
                if (!descriptors.TryGetValue(type, out byType))
                {
                    byType = new List<FieldDescriptor>();
                    descriptors.Add(type, byType);
                }
                byType.Add(fieldDescriptor);
                byName.Add(fieldDescriptor);
            }
        }
    }
}
