/*
 * Shared base for two-operand math actions. A subclass passes a method-marker attribute to
 * DoAction. DoAction looks on the runtime type of first for a method with that marker whose
 * parameters take the runtime types of second and result, and invokes it on first.
 */
using System;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVel
{
    public abstract class BinaryMathAction : Action
    {
        [SerializeField]
        private Variable first;
        [SerializeField]
        private Variable second;
        [SerializeField]
        private Variable result;

        private Type[] parameterTypes = new Type[2];
        private Type[] attributes = new Type[1];
        Variable[] parameters = new Variable[2];

        protected void DoAction(Type attributeType)
        {
            // Any unset operand skips the operation without logging anything.
            if (first == null || second == null || result == null)
                return;

            var type = first.GetType();
            var typeDescriptor = GalteVelReflectionUtility.ReflectionUtility.GetDescriptor(type);
            bool success = false;

            attributes[0] = attributeType;
            parameterTypes[0] = second.GetType();
            parameterTypes[1] = result.GetType();

            parameters[0] = second;
            parameters[1] = result;
            // For example, AddAction calls first's AddMethodAttribute method with second and
            // result. Only the first matching method in descriptor order is invoked, and no match
            // logs an error.
            for (int i = 0; i < typeDescriptor.MethodsInfo.MethodsCount; i++)
            {
                MethodDescriptor methodInfo = typeDescriptor.MethodsInfo.GetMethodDescriptor(i);

                if (methodInfo.IsCompatibleMethod(parameterTypes, attributes, null) == false)
                    continue;

                parameters[0] = second;
                parameters[1] = result;

                methodInfo.Info.Invoke(first, parameters);

                success = true;
                break;
            }

            if (!success)
            {
                Debug.LogError("Can't perform operation " + first.GetType().Name + " to " + second.GetType().Name);
            }
        }
    }
}
