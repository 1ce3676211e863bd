/*
 * Declares a money condition with five comparison kinds and a count, and reports a complexity of
 * 50 to its caller.
 */
using GalteVel;

[MenuLocation("Player/Inventory/Check money")]
public class CheckMoney : Condition
{
    public enum ComparingType
    {
        Less,
        LessOrEqual,
        Equal,
        GreaterOrEqual,
        Greater
    }

    [UnityEngine.SerializeField] ComparingType comparingType;
    [UnityEngine.SerializeField] int count;


    public override int Complexity => 50;

    public override bool IsSatisfied
    {
        get
        {
            return true;
        }
    }
}
