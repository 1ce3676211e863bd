using System;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// A serialized reference to a type, kept as its assembly-qualified name. A name that does not
    /// resolve, or a type the subclass does not allow, reads as null.
    /// </summary>
    [Serializable]
    public class TypeReference
    {
        [SerializeField]
        private string typeName;

        public Type Type
        {
            get
            {
                if (string.IsNullOrEmpty(typeName))
                {
                    return null;
                }
                var type = Type.GetType(typeName);
                return type != null && IsAllowedType(type) ? type : null;
            }
        }

        /// <summary>
        /// The descriptor of Type, so Descriptor.Type and Type give the same type.
        /// </summary>
        public TypeDescriptor Descriptor
        {
            get
            {
                return ReflectionUtility.GetDescriptor(Type);
            }
        }

        public virtual bool IsAllowedType(Type type)
        {
            return true;
        }
    }
}
