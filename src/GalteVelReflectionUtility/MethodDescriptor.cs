/*
 * Wraps one reflected method together with its parameters and lazily built attribute information,
 * and tests whether it fits a wanted signature. The constructor reads the parameters once.
 * ParametersCount, GetParameterInfo and IsCompatibleMethod all work over that cached array, and
 * hashing follows the wrapped MethodInfo.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GalteVelReflectionUtility
{
    public class MethodDescriptor
    {
        private readonly System.Reflection.MethodInfo info;
        private System.Reflection.ParameterInfo[] parameterInfos;
        private List<ParameterDescriptor> parameterTypes = new List<ParameterDescriptor>();
        private readonly Type reflectedType;
        public System.Reflection.MethodInfo Info
        {
            get
            {
                return this.info;
            }
        }
        public int ParametersCount
        {
            get
            {
                return this.parameterInfos.Length;
            }
        }
        /// <summary>
        /// Passes only when the parameter counts are equal, every given type can be passed to the
        /// matching parameter, every required attribute is present and no forbidden one is.
        /// Example: a method taking (object) accepts the types {typeof(string)} because object is
        /// assignable from string, while a method taking (string) rejects {typeof(object)}. Null
        /// attribute arrays skip their check. The parameterTypes array itself must not be null,
        /// since its Length is read first.
        /// </summary>
        public bool IsCompatibleMethod(Type[] parameterTypes, Type[] requiredAttributes, Type[] notAllowedAttributes)
        {
            if (this.parameterInfos.Length != parameterTypes.Length)
            {
                return false;
            }

            // parameters should inherit given types.
            for (int i = 0; i < parameterTypes.Length; ++i)
            {
                System.Type targetParameterType = parameterTypes[i];
                System.Type methodParameterType = this.parameterInfos[i].ParameterType;
                // An exact match is checked first as a shortcut; IsAssignableFrom would also
                // accept it.
                if (targetParameterType != methodParameterType)
                {
                    if (!methodParameterType.IsAssignableFrom(targetParameterType))
                    {
                        return false;
                    }
                }
            }

            if (requiredAttributes != null)
            {
                for (int i = 0; i < requiredAttributes.Length; ++i)
                {
                    if (!this.AttributesInfo.HasAttribute(requiredAttributes[i], false))
                    {
                        return false;
                    }
                }
            }

            if (notAllowedAttributes != null)
            {
                for (int i = 0; i < notAllowedAttributes.Length; ++i)
                {
                    if (this.AttributesInfo.HasAttribute(notAllowedAttributes[i], false))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public ParameterInfo GetParameterInfo(int index)
        {
            if (index < 0 || index >= this.parameterInfos.Length)
            {
                return null;
            }

            return this.parameterInfos[index];
        }
        public System.Type ReflectedType
        {
            get
            {
                return reflectedType;
            }
        }

        /// <summary>
        /// Created from the MethodInfo on first access and reused on later calls.
        /// </summary>
        private AttributesInfoHolder attributesInfo;
        public AttributesInfoHolder AttributesInfo
        {
            get
            {
                if (attributesInfo == null)
                {
                    attributesInfo = new AttributesInfoHolder(info);
                }
                return attributesInfo;
            }
        }

        internal MethodDescriptor(System.Reflection.MethodInfo inInfo)
        {
            info = inInfo;
            parameterInfos = info.GetParameters();
            for (int i = 0; i < parameterInfos.Length; ++i)
            {
                System.Reflection.ParameterInfo parameterInfo = parameterInfos[i];
                parameterTypes.Add(new ParameterDescriptor(parameterInfo));
            }

            // This is the type the MethodInfo was obtained through. For descriptors that
            // MethodsInfo copies from a base type, it is that base type.
            this.reflectedType = info.ReflectedType;
        }

        /// <summary>
        /// Equal MethodInfo objects give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return this.info.GetHashCode();
        }
        public override string ToString()
        {
            return "Method " + this.info.Name;
        }
    }
}
