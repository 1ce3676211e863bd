/*
 * On state entry, either assigns value to an integer database variable or adds it to or subtracts
 * it from the variable, according to changeType.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Database/Set integer")]
    public class SetIntegerDatabaseAction : Action, IOnEnterHandler
    {
        /// <summary>
        /// OnEnter uses these member values as multipliers, so they have to stay -1, 0 and 1.
        /// </summary>
        public enum ChangeType
        {
            Decrement = -1,
            Set = 0,
            Increment = 1
        }

        [SerializeField]
        [ReferenceType(typeof(IntegerDatabaseVariable))]
        private DatabaseVaribleReference variable;

        [SerializeField]
        ChangeType changeType;

        [SerializeField]
        private int value;

        public void OnEnter(Transition transition)
        {
            var dbVariable = variable.Variable as IntegerDatabaseVariable;

            if (dbVariable == null)
            {
                Debug.LogError("Can't change variable. Not found");
                return;
            }

            if (changeType == ChangeType.Set)
            {
                dbVariable.Value = value;
            }
            else
            {
                // For example, Decrement with value 5 turns 12 into 12 + (-1 × 5) = 7, and
                // Increment turns it into 17.
                dbVariable.Value += (int)changeType * value;
            }
        }
    }
}
