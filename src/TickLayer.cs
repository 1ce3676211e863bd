/*
 * Runs the base action layer update only when the quest holder exists and says the owning quest
 * state machine should tick. An owner that is not a QuestStateMachine is passed on as null.
 */
using UnityEngine;
using GalteVel;

public class TickLayer : ActionsLayer
{
    private static QuestSystem.PlayerQuestsHolder QuestsHolder { get { return QuestSystem.PlayerQuestsHolder.Instance; } }

    public override void UpdateLayer()
    {
        if (QuestsHolder == null)
            return;

        if (!QuestsHolder.IsTickQuestStateMachine(Owner as QuestSystem.QuestStateMachine))
            return;

        base.UpdateLayer();
    }
}
