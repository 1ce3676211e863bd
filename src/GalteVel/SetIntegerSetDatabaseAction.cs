/*
 * On state entry, adds value to an integer set in the database or removes it, as chosen by
 * changeType.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Database/Set integer set")]
    public class SetIntegerSetDatabaseAction : Action, IOnEnterHandler
    {
        public enum ChangeType
        {
            Add,
            Remove
        }

        [SerializeField]
        [ReferenceType(typeof(IntegerDatabaseSet))]
        private DatabaseVaribleReference variable;

        [SerializeField]
        ChangeType changeType;

        [SerializeField]
        private int value;

        public void OnEnter(Transition transition)
        {
            // Anything other than an IntegerDatabaseSet behind the reference is reported as not
            // found and leaves the data alone.
            var dbVariable = variable.Variable as IntegerDatabaseSet;

            if (dbVariable == null)
            {
                Debug.LogError("Can't change variable. Not found");
                return;
            }

            // A changeType outside Add and Remove does nothing and logs nothing.
            switch(changeType)
            {
                case ChangeType.Add:
                    dbVariable.Add(value);
                    break;
                case ChangeType.Remove:
                    dbVariable.Remove(value);
                    break;
            }
        }
    }
}
