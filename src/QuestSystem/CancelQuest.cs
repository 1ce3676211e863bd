/*
 * A state machine action that, on entering its node, asks the scene's PlayerQuestsHolder to cancel
 * the configured quest. When no holder exists, it logs an error instead.
 */
using UnityEngine;
using GalteVel;

namespace QuestSystem
{
    [MenuLocation("Quest system/Cancel quest")]
    public class CancelQuest : Action, IOnEnterHandler
    {
        [SerializeField]
        private QuestStateMachine quest;

        public void OnEnter(Transition transition)
        {
            var questsHolder = PlayerQuestsHolder.Instance;

            if (questsHolder == null)
            {
                Debug.LogError("No quest holder in scene");
                return;
            }

            questsHolder.CancelQuest(quest);
        }
    }
}
