/*
 * On state entry, adds the string value to a string set in the database or removes it, as chosen
 * by changeType.
 */
using UnityEngine;

namespace GalteVel
{

    [MenuLocation("Database/Set string set")]
    public class SetStringSetDatabaseAction : Action, IOnEnterHandler
    {
        public enum ChangeType
        {
            Add,
            Remove
        }

        [SerializeField]
        [ReferenceType(typeof(StringDatabaseSet))]
        private DatabaseVaribleReference variable;

        [SerializeField]
        ChangeType changeType;

        [SerializeField]
        private string value;

        public void OnEnter(Transition transition)
        {
            // Anything other than a StringDatabaseSet behind the reference is reported as not
            // found and leaves the data alone.
            var dbVariable = variable.Variable as StringDatabaseSet;

            if (dbVariable == null)
            {
                Debug.LogError("Can't change variable. Not found");
                return;
            }

            // A changeType outside Add and Remove does nothing and logs nothing.
            switch (changeType)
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
