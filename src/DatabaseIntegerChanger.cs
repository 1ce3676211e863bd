/*
 * Change writes to an integer database variable: Set assigns value, while Decrement and Increment
 * add value using their enum number as its sign.
 */
using UnityEngine;

public class DatabaseIntegerChanger : MonoBehaviour
{
    public enum ChangeType
    {
        Decrement = -1,
        Set = 0,
        Increment = 1
    }

    [ReferenceType(typeof(IntegerDatabaseVariable))]
    [SerializeField] private DatabaseVaribleReference variable;
    [SerializeField] private ChangeType changeType;
    [SerializeField] private int value;

    public void Change()
    {
        if (!(variable.Variable is IntegerDatabaseVariable variableTarget))
        {
            Debug.LogError("Can't change variable. Not found");
            return;
        }

        if(changeType == ChangeType.Set)
        {
            variableTarget.Value = value;
            return;
        }

        // Decrement is -1 and Increment is 1, so with value 5, Decrement does Value += -5.
        variableTarget.Value += (int)changeType * value;
    }
}
