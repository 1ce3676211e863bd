/*
 * On state entry, resolves a bool database variable through its reference and sets it to true, to
 * false, or to its inverse, according to changeType.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Database/Set bool")]
    public class SetBoolDatabaseAction : Action, IOnEnterHandler
    {
        public enum ChangeType
        {
            True,
            False,
            Toggle,
        }

        [SerializeField]
        [ReferenceType(typeof(BoolDatabaseVariable))]
        private DatabaseVaribleReference variable;

        [SerializeField]
        private ChangeType changeType;

        public void OnEnter(Transition transition)
        {
            // A reference that does not hold a BoolDatabaseVariable yields null from the cast and
            // is reported as not found.
            var dbVariable = variable.Variable as BoolDatabaseVariable;

            if (dbVariable == null)
            {
                Debug.LogError("Can't get variable");
                return;
            }

            switch (changeType)
            {
                case ChangeType.True:
                    dbVariable.Value = true;
                    break;
                case ChangeType.False:
                    dbVariable.Value = false;
                    break;
                case ChangeType.Toggle:
                    dbVariable.Value = !dbVariable.Value;
                    break;
                // Reached only for values outside the three declared members, such as an integer
                // cast into the enum; the variable is left as it was.
                default:
                    Debug.LogError("Unknown change type " + changeType);
                    break;
            }
        }
    }
}
