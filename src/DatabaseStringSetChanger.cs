/*
 * String version of the set changer: Change adds or removes the serialized string in a
 * StringDatabaseSet reached through the reference. If the reference resolves to any other type, an
 * error is logged and the set is left as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatabaseStringSetChanger : MonoBehaviour
{
    public enum ChangeType
    {
        Add,
        Remove
    }

    [SerializeField] [ReferenceType(typeof(StringDatabaseSet))] 
    private DatabaseVaribleReference variable;
    [SerializeField] private string value;
    [SerializeField] private ChangeType changeType;

    public void Change()
    {
        if (!(variable.Variable is StringDatabaseSet variableTarget))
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
