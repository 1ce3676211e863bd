/*
 * Tests a quest's state in PlayerQuestsHolder: active, completed, or unassigned (neither), each
 * with a negated form. IsSatisfied yields false when no quest is set or no holder exists. It
 * computes the positive check for the chosen pair, then inverts it for the Not states. Complexity
 * is 200.
 */
using QuestSystem;
using UnityEngine;
using UnityEngine.Events;
using GalteVel;

[MenuLocation("Quest system/Has quest")]
public class HasQuest : Condition
{
    public enum QuestState
    {
        Unassigned,
        NotUnasigned,
        Active,
        NotActive,
        Completed,
        NotCompleted
    }

    [SerializeField] QuestStateMachine quest;
    [SerializeField] QuestState state;

    PlayerQuestsHolder holder;

    /// <summary>
    /// Read on each access, so it follows the current PlayerQuestsHolder.Instance.
    /// </summary>
    public PlayerQuestsHolder Holder => PlayerQuestsHolder.Instance;

    public override int Complexity => 200;

    public override bool IsSatisfied
    {
        get
        {
            if (quest == null)
            {
                return false;
            }

            if (!Holder)
            {
                Debug.LogError("No quest holder found in the scene");
                return false;
            }

            bool isSatisfied = false;

            switch (state)
            {
                case QuestState.Active:
                case QuestState.NotActive:
                    isSatisfied = Holder.HasActiveQuest(quest);
                    break;
                case QuestState.Completed:
                case QuestState.NotCompleted:
                    isSatisfied = Holder.HasCompletedQuest(quest);
                    break;
                case QuestState.Unassigned:
                case QuestState.NotUnasigned:
                    // Unassigned means the quest is neither active nor completed.
                    isSatisfied = !Holder.HasActiveQuest(quest) && !Holder.HasCompletedQuest(quest);
                    break;
                default:
                    break;
            }

            // Example: an active quest makes the Unassigned check false, so NotUnasigned returns
            // true.
            if (state == QuestState.NotActive || state == QuestState.NotCompleted || state == QuestState.NotUnasigned)
            {
                isSatisfied = !isSatisfied;
            }

            return isSatisfied;
        }
    }
}
