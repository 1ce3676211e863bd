/*
 * On state entry, copies one Variable into another. It looks on the target's runtime type for a
 * one-parameter method marked AssignValueMethodAttribute that accepts the source's runtime type,
 * then invokes it on the target.
 */
using System;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVel
{
    [MenuLocation("Basic/Assign value")]
    public class AssignValue : Action, IOnEnterHandler
    {
        [SerializeField]
        private Variable from;

        [SerializeField]
        private Variable to;

        /// <summary>
        /// These arrays are reused on every call; only their single slot is overwritten before each
        /// lookup and invoke.
        /// </summary>
        private Type[] parameterTypes = new Type[1];
        private Type[] attributes = new Type[] { typeof(AssignValueMethodAttribute) };
        Variable[] parameters = new Variable[1];

        public void OnEnter(Transition transition)
        {
            if (from == null || to == null) return;

            var type = to.GetType();
            var typeDescriptor = GalteVelReflectionUtility.ReflectionUtility.GetDescriptor(type);
            bool success = false;

            parameterTypes[0] = from.GetType();

            // The first compatible method in the descriptor's order wins. When none matches, an
            // error naming both types is logged and nothing is assigned.
            for (int i = 0; i < typeDescriptor.MethodsInfo.MethodsCount; i++)
            {
                MethodDescriptor methodInfo = typeDescriptor.MethodsInfo.GetMethodDescriptor(i);

                if (methodInfo.IsCompatibleMethod(parameterTypes, attributes, null) == false)
                    continue;

                parameters[0] = from;
                methodInfo.Info.Invoke(to, parameters);

                success = true;
                break;
            }

            if (!success)
            {
                Debug.LogError("Can't assign " + from.GetType().Name + " to " + to.GetType().Name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AssignValueMethodAttribute : Attribute { }
}
