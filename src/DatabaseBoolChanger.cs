/*
 * Writes a fixed result into a bool database variable when Change is called: set true, set false,
 * or toggle. The variable comes from a serialized reference, and if it does not resolve to a
 * BoolDatabaseVariable, Change logs an error and changes nothing.
 */
using UnityEngine;

public class DatabaseBoolChanger : MonoBehaviour
{
    public enum ChangeType
    {
        True,
        False,
        Toggle
    }

    [ReferenceType(typeof(BoolDatabaseVariable))]
    [SerializeField] private DatabaseVaribleReference variable;
    [SerializeField] private ChangeType changeType;

    public void Change()
    {
        if(!(variable.Variable is BoolDatabaseVariable variableTarget))
        {
            Debug.LogError("Can't get variable");
            return;
        }
        switch(changeType)
        {
            case ChangeType.True:
                variableTarget.Value = true;
                break;
            case ChangeType.False:
                variableTarget.Value = false;
                break;
            case ChangeType.Toggle:
                // Toggle reads the current value before writing its negation.
                variableTarget.Value = !variableTarget.Value;
                break;
            default:
                Debug.LogError("Unknown change type " + changeType);
                break;
        }
    }
}
