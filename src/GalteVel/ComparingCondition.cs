/*
 * Conditions that compare two serialized variables by reflection. The type of the first variable
 * is searched for a method that carries a comparison attribute and takes the second variable and a
 * BoolVariable; that method writes the outcome into the BoolVariable. Each concrete condition
 * picks the attribute (equal, greater, less) and combines the results, so the or-equal forms may
 * run two searches. A missing method logs an error and counts as not satisfied.
 */
using System;
using GalteVelReflectionUtility;
using UnityEngine;

namespace GalteVel
{
    public abstract class ComparingCondition : Condition
    {
        [SerializeField]
        protected Variable variableA;
        [SerializeField]
        protected Variable variableB;
        
        [HideInInspector]
        private BoolVariable result;
        /// <summary>
        /// Created lazily through the owning state machine on first use, then reused as the output
        /// slot of every comparison.
        /// </summary>
        protected BoolVariable Result
        {
            get
            {
                if (result == null)
                {
                    result = Owner.CreateStateMachineObject<BoolVariable>();
                }
                return result;
            }
        }

        /// <summary>
        /// Shared argument buffers filled in by GetIsSatisfied. Slot 0 of parameterTypes and of
        /// parameters is overwritten with the second variable's type and value on every call.
        /// </summary>
        readonly Type[] parameterTypes = new Type[] {null, typeof(BoolVariable)};
        readonly Type[] attributes = new Type[1];
        readonly Variable[] parameters = new Variable[2];

        public override int Complexity
        {
            get
            {
                return 100;
            }
        }
        
        protected enum ComparingResult
        {
            Satisfied,
            NotSatisfied,
            NotSupported
        }

        protected ComparingResult GetIsSatisfied(Type attributeType)
        {
            // With a null operand no method is searched: two nulls count as equal and satisfy,
            // while a single null does not.
            if (variableA == null || variableB == null)
            {
                return variableA == variableB ? ComparingResult.Satisfied : ComparingResult.NotSatisfied; 
            }
            // Cleared first, so a value left by an earlier comparison is not read if the invoked
            // method leaves it unchanged.
            Result.BoolValue = false;
            attributes[0] = attributeType;
            TypeDescriptor descriptor = ReflectionUtility.GetDescriptor(variableA.GetType());
            bool foundMethod = false;
            parameterTypes[0] = variableB.GetType();
            // The first compatible method in descriptor order wins. It must be declared on
            // variableA's type, take (variableB's type, BoolVariable) and carry the requested
            // attribute.
            for (int i = 0; i < descriptor.MethodsInfo.MethodsCount; i++)
            {
                MethodDescriptor methodDescriptor = descriptor.MethodsInfo.GetMethodDescriptor(i);
                if (methodDescriptor.IsCompatibleMethod(parameterTypes, attributes, null))
                {
                    parameters[0] = variableB;
                    parameters[1] = Result;
                    methodDescriptor.Info.Invoke(variableA, parameters);
                    foundMethod = true;
                    break;
                }
            }
            // A missing method is logged, naming the node that owns this condition's exit, and is
            // treated as not satisfied.
            if (!foundMethod)
            {
                Debug.LogError($"Can't compare {variableA} {variableB} in node {Parent.Exit.Parent.Parent}");
                return ComparingResult.NotSatisfied;
            }
            return Result.BoolValue ? ComparingResult.Satisfied : ComparingResult.NotSatisfied;
        }
    }

    [MenuLocation("Comparing/Equal")]
    public class Equal : ComparingCondition
    {
        public override bool IsSatisfied
        {
            get { return GetIsSatisfied(typeof(EqualMethodAttribute)) == ComparingResult.Satisfied; }
        }
    }

    [MenuLocation("Comparing/Greater")]
    public class Greater : ComparingCondition
    {
        public override bool IsSatisfied
        {
            get { return GetIsSatisfied(typeof(GreaterMethodAttribute)) == ComparingResult.Satisfied; }
        }
    }
    
    [MenuLocation("Comparing/Greater or equal")]
    public class GreaterOrEqual : ComparingCondition
    {
        public override bool IsSatisfied
        {
            get
            {
                // Equal is checked first and short-circuits, so the greater search runs only when
                // the values are not equal.
                return GetIsSatisfied(typeof(EqualMethodAttribute)) == ComparingResult.Satisfied ||
                       GetIsSatisfied(typeof(GreaterMethodAttribute)) == ComparingResult.Satisfied;
            }
        }
    }
    
    [MenuLocation("Comparing/Less")]
    public class Less : ComparingCondition
    {
        public override bool IsSatisfied
        {
            get { return GetIsSatisfied(typeof(LessMethodAttribute)) == ComparingResult.Satisfied; }
        }
    }
    
    [MenuLocation("Comparing/Less or equal")]
    public class LessOrEqual : ComparingCondition
    {
        public override bool IsSatisfied
        {
            get
            {
                // Equal is checked first and short-circuits, so the less search runs only when the
                // values are not equal.
                return GetIsSatisfied(typeof(EqualMethodAttribute)) == ComparingResult.Satisfied ||
                       GetIsSatisfied(typeof(LessMethodAttribute)) == ComparingResult.Satisfied;
            }
        }
    }
    
    [MenuLocation("Comparing/Not equal")]
    public class NotEqual : ComparingCondition
    {
        public override bool IsSatisfied
        {
            // True whenever the equal comparison is not satisfied, which includes one operand
            // being null or no equal method being found.
            get { return GetIsSatisfied(typeof(EqualMethodAttribute)) == ComparingResult.NotSatisfied; }
        }

    }
}
