/*
 * Completes a quest through PlayerQuestsHolder on entry. A set questToBeDone always takes
 * priority; otherwise the quest machine that owns this action is used. If neither exists, or no
 * holder is present, an error is logged.
 */
using QuestSystem;
using GalteVel;

[MenuLocation("Quest system/Complete quest")]
public class CompleteQuest : Action, IOnEnterHandler
{
    [UnityEngine.SerializeField] QuestStateMachine questToBeDone;

    public void OnEnter(Transition transition)
    {
        PlayerQuestsHolder questsHolder = PlayerQuestsHolder.Instance;
        if (questsHolder == null)
        {
            UnityEngine.Debug.LogError("No quest holder to complete quest");
            return;
        }

        var quest = Owner as QuestStateMachine;
        if (quest == null || questToBeDone != null)
        {
            if(questToBeDone == null)
            {
                UnityEngine.Debug.LogError("No quest to complete");
                return;
            }
            quest = questToBeDone;
        }

        questsHolder.CompleteQuest(quest);
    }
}
