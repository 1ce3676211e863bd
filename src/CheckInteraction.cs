/*
 * Compares the current value of an integer database variable with a fixed count, using less, equal
 * or greater, and reports a complexity of 50.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("World/Check interaction")]
public class CheckInteraction : Condition
{
    public enum CompareType
    {
        Less,
        Equal,
        Greater
    }

    [ReferenceType(typeof(IntegerDatabaseVariable))]
    [SerializeField] DatabaseVaribleReference variable;
    [SerializeField] CompareType compareType;
    [SerializeField] int count;

    public override int Complexity => 50;

    public override bool IsSatisfied
    {
        get
        {
            // The type pattern fails both when no variable is resolved and when it is not an
            // IntegerDatabaseVariable; either case logs an error and yields false.
            if (variable.Variable is not IntegerDatabaseVariable variableTemp)
            {
                Debug.LogError("Can't get variable");
                return false;
            }

            int value = variableTemp.Value;

            // Example: value 3 and count 5 give true for Less and false for Equal and Greater.
            switch (compareType)
            {
                case CompareType.Equal:
                    return value == count;
                case CompareType.Greater:
                    return value > count;
                case CompareType.Less:
                    return value < count;
                default:
                    Debug.LogError("Unknown compare type");
                    return false;
            }
        }
    }
}
