using QuestSystem;
using UnityEngine;

/// <summary>
/// The health of an animal. At zero the animal dies and sets its variable (a bool becomes true, an
/// integer counts the kill). A body tied to a quest stays until that quest is completed.
/// </summary>
public class AnimalHealth : MonoBehaviour
{
    [SerializeField]
    private float health = 100;

    private string dependentQuestId;

    public DatabaseVaribleReference VariableToBeSet { get; set; }

    public bool IsDead { get; private set; }

    public bool IsQuestIndependent => string.IsNullOrEmpty(dependentQuestId)
        || (PlayerQuestsHolder.Instance != null && PlayerQuestsHolder.Instance.HasCompletedQuest(dependentQuestId));

    public void SetDependentQuestID(QuestStateMachine quest)
    {
        dependentQuestId = quest.QuestId;
    }

    public void Damage(float amount)
    {
        if (IsDead)
        {
            return;
        }
        health -= amount;
        if (health <= 0)
        {
            IsDead = true;
            SetVariable();
        }
    }

    private void SetVariable()
    {
        if (VariableToBeSet == null || !VariableToBeSet.IsSet)
        {
            return;
        }
        GalteVelDatabaseVariable variable = VariableToBeSet.Variable;
        if (variable is BoolDatabaseVariable)
        {
            ((BoolDatabaseVariable)variable).Value = true;
        }
        else if (variable is IntegerDatabaseVariable)
        {
            ((IntegerDatabaseVariable)variable).Value++;
        }
    }
}
