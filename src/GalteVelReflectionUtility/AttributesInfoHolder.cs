/*
 * Tells whether a method or type carries an attribute. The attribute array for each inherit flag
 * is read from reflection on first use and reused on later calls.
 */
using System;
using System.Reflection;

namespace GalteVelReflectionUtility
{
    /// <summary>
    /// The attributes of a type or method, read once for each inherit flag and then kept.
    /// </summary>
    public class AttributesInfoHolder
    {
        private readonly ICustomAttributeProvider provider;
        private object[] ownAttributes;
        private object[] inheritedAttributes;

        public AttributesInfoHolder(MethodInfo inInfo)
        {
            provider = inInfo;
        }

        public AttributesInfoHolder(Type inType)
        {
            provider = inType;
        }

        public bool HasAttribute(Type attributeType, bool inherit)
        {
            object[] attributes;
            if (inherit)
            {
                // Two caches are kept because GetCustomAttributes(true) also returns attributes
                // inherited from base types, which the false call leaves out.
                attributes = inheritedAttributes ?? (inheritedAttributes = provider.GetCustomAttributes(true));
            }
            else
            {
                attributes = ownAttributes ?? (ownAttributes = provider.GetCustomAttributes(false));
            }
            for (int i = 0; i < attributes.Length; i++)
            {
                // IsInstanceOfType makes subclasses count as matches, so asking for Attribute
                // itself is true whenever any attribute is present.
                if (attributeType.IsInstanceOfType(attributes[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasAttribute<T>(bool inherit) where T : Attribute
        {
            return HasAttribute(typeof(T), inherit);
        }
    }
}
