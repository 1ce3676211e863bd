using System.Collections.Generic;

namespace GalteVelReflectionUtility
{
    /// <summary>
    /// The descriptor of a type's base class. Fields and methods of further ancestors come
    /// through that descriptor's own infos.
    /// </summary>
    public class BaseTypesInfo
    {
        private readonly List<TypeDescriptor> baseDescriptors = new List<TypeDescriptor>();

        public int BaseTypesCount
        {
            get
            {
                return baseDescriptors.Count;
            }
        }

        public TypeDescriptor GetBaseDescriptor(int inIndex)
        {
            if (inIndex < 0 || inIndex >= BaseTypesCount)
            {
                return null;
            }
            return baseDescriptors[inIndex];
        }

        public BaseTypesInfo(TypeDescriptor inDescriptor)
        {
            if (inDescriptor.Type.BaseType != null)
            {
                baseDescriptors.Add(ReflectionUtility.GetDescriptor(inDescriptor.Type.BaseType));
            }
        }
    }
}
