/*
 * Describes one System.Type and hands out helpers for its base types, derived types, fields,
 * attributes and methods. Each helper is built on first access and cached on this instance.
 * Generic information is filled once by InitGeneric, which every generic-related property calls
 * first. Equality and hashing follow the wrapped type, so two descriptors of the same type compare
 * equal.
 */
using System;

namespace GalteVelReflectionUtility
{
    public sealed class TypeDescriptor
    {
        public Type Type
        {
            get
            {
                return type;
            }
        }

        private System.Type[] genericParameters;
        public System.Type[] GenericParameters
        {
            get
            {
                InitGeneric();
                return this.genericParameters;
            }
        }

		public bool IsGenericType 
		{
			get 
			{
				this.InitGeneric();
				return this.type.IsGenericType;
			}
		}

        public int GenericParametersCount
        {
            get
            {
                this.InitGeneric();
                return this.genericParameters.Length;
            }
        }

        private TypeDescriptor[] genericParameterConstants;
        public TypeDescriptor[] GenericParameterConstants
        {
            get
            {
                InitGeneric();
                return this.genericParameterConstants;
            }
        }

        public int GenericParametersConstantsCount
        {
            get
            {
                InitGeneric();
                return this.genericParameterConstants.Length;
            }
        }

        /// <summary>
        /// genericParameters doubles as the ready flag: after the first run it is a non-null array,
        /// possibly empty. Both arrays hold constraint types only when the described type is itself
        /// a generic parameter. For example, T in class C&lt;T&gt; where T : IComparable gives one
        /// entry, IComparable. For any other type both arrays are empty.
        /// </summary>
        private void InitGeneric()
        {
            if (genericParameters != null)
            {
                return;
            }

            genericParameters = type.IsGenericParameter 
                ? type.GetGenericParameterConstraints()
                : new Type[0];

            var tempTypes = type.IsGenericParameter 
                ? type.GetGenericParameterConstraints() 
                : new Type[0];

            genericParameterConstants = new TypeDescriptor[tempTypes.Length];
            for (int i = 0; i < tempTypes.Length; ++i)
            {
                // Goes through ReflectionUtility so each constraint type gets the registry's
                // shared descriptor, which is added if it is not there yet.
                genericParameterConstants[i] = ReflectionUtility.GetDescriptor(tempTypes[i]);
            }
        }

        /// <summary>
        /// FieldsInfo and MethodsInfo read this while they are being built, so asking for fields or
        /// methods builds the base-type information too.
        /// </summary>
        private BaseTypesInfo baseTypesInfo;
        public BaseTypesInfo BaseTypesInfo
        {
            get
            {
                if (baseTypesInfo == null)
                {
                    baseTypesInfo = new BaseTypesInfo(this);
                }
                return baseTypesInfo;
            }
        }

        private DerivedTypesInfo derivedTypesInfo;
        public DerivedTypesInfo DerivedTypesInfo
        {
            get
            {
                if (derivedTypesInfo == null)
                {
                    derivedTypesInfo = new DerivedTypesInfo(this);
                }
                return derivedTypesInfo;
            }
        }

        private FieldsInfo fieldsInfo;
        public FieldsInfo FieldsInfo
        {
            get
            {
                if (fieldsInfo == null)
                {
                    fieldsInfo = new FieldsInfo(this);
                }
                return fieldsInfo;
            }
        }

        private AttributesInfoHolder attributesInfoHolder;
        public AttributesInfoHolder AttributesInfoHolder
        {
            get
            {
                if (attributesInfoHolder == null)
                {
                    attributesInfoHolder = new AttributesInfoHolder(type);
                }
                return attributesInfoHolder;
            }
        }

        private MethodsInfo methodsInfo;
        public MethodsInfo MethodsInfo
        {
            get
            {
                if (methodsInfo == null)
                {
                    methodsInfo = new MethodsInfo(this);
                }

                return methodsInfo;
            }
        }

        /// <summary>
        /// Set once in the constructor; every helper and override reads it.
        /// </summary>
        private readonly System.Type type;

        internal TypeDescriptor(Type inType)
        {
            type = inType;
        }

        /// <summary>
        /// Compares the wrapped Type objects, so a separately created descriptor for the same type
        /// equals the registered one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            TypeDescriptor descriptor = obj as TypeDescriptor;
            if (descriptor == null) return false;

            return descriptor.type == this.type;
        }

        public override int GetHashCode()
        {
            return type.GetHashCode();
        }

        public override string ToString()
        {
            return "Descriptor of " + this.type.Name;
        }
    }
}
