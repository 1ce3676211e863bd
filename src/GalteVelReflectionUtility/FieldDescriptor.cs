/*
 * Wraps a FieldInfo given at construction; because the field is readonly, the wrapped FieldInfo
 * cannot be swapped afterwards.
 */
using System.Reflection;

namespace GalteVelReflectionUtility
{
    /// <summary>
    /// Thin wrapper holding one FieldInfo.
    /// </summary>
    public class FieldDescriptor
    {
        private readonly FieldInfo info;
        public FieldInfo Info
        {
            get
            {
                return this.info;
            }
        }

        public FieldDescriptor(FieldInfo inInfo)
        {
            info = inInfo;
        }
    }
}
