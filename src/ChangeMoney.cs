/*
 * Adds, subtracts or sets the player's money from a float variable on entry, after requiring the
 * variable to be set and its value to be above zero.
 */
using GalteVel;

[MenuLocation("Player/Inventory/Change money")]
public class ChangeMoney : Action, IOnEnterHandler
{
    public enum MoneyActionType
    {
        AddMoney,
        RemoveMoney,
        Set
    }

    [UnityEngine.SerializeField] MoneyActionType action;
    [UnityEngine.SerializeField] FloatVariable moneyAmount;

    public void OnEnter(Transition transition)
    {
        if(moneyAmount == null)
        {
            UnityEngine.Debug.LogError("Money variable should be set");
            return;
        }

        // Zero and negative amounts are rejected, so Set cannot set money to zero or below and
        // RemoveMoney cannot add.
        if(moneyAmount.FloatValue <= 0)
        {
            UnityEngine.Debug.LogError("Money amount should be bigger than 0");
            return;
        }

        // The cast truncates toward zero: 2.9 becomes 2, and 0.5 passes the check above yet
        // changes money by 0. Set is the else branch.
        if(action == MoneyActionType.AddMoney)
        {
            Player.Instance.Money += (int)moneyAmount.FloatValue;
        }
        else if(action == MoneyActionType.RemoveMoney)
        {
            Player.Instance.Money -= (int)moneyAmount.FloatValue;
        }
        else
        {
            Player.Instance.Money = (int)moneyAmount.FloatValue;
        }


    }
}
