/*
 * Change adds value to, or removes it from, an integer database set chosen by a serialized
 * reference. If the reference does not resolve to an IntegerDatabaseSet, an error is logged and
 * nothing changes. The ReferenceType attribute names that same type on the field.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatabaseIntegerSetChanger : MonoBehaviour
{
    public enum ChangeType
    {
        Add,
        Remove
    }

    [ReferenceType(typeof(IntegerDatabaseSet))]
    [SerializeField] private DatabaseVaribleReference variable;
    [SerializeField] private int value;
    [SerializeField] private ChangeType changeType;

    public void Change()
    {
        if (!(variable.Variable is IntegerDatabaseSet variableTarget))
        {
            Debug.LogError("Can't get variable");
            return;
        }
        switch (changeType)
        {
            case ChangeType.Add:
                variableTarget.Add(value);
                break;
            case ChangeType.Remove:
                variableTarget.Remove(value);
                break;
            default:
                Debug.LogError("Unknown change type " + changeType);
                break;
        }
    }
}
