/*
 * On state entry, sets one quest part state variable. When both a message and a dialogue window
 * type are set, it also shows that message, which it exposes as its only dialogue statement.
 */
using System;
using UnityEngine;
using GalteVelDialogueSystem;

namespace GalteVel
{
    [MenuLocation("Database/Set quest part state")]
    public class SetQuestPartStateDatabaseVariable : Action, IOnEnterHandler, GalteVelDialogueSystem.IStatementProvider

    {

        [SerializeField]
        [ReferenceType(typeof(QuestPartStateVariable))]
        private DatabaseVaribleReference variable;

        [SerializeField]
        private QuestPartState newState;

        [SerializeField]
        private DialogueWindowTypeReference dialogueWindowType;

        [SerializeField]
        private DialogueTextStatement messageToShow;

        /// <summary>
        /// 1 when a message is set and 0 otherwise, so 0 is the only index GetStatement accepts.
        /// </summary>
        public int StatementsCount => messageToShow == null ? 0 : 1;

        /// <summary>
        /// Index 0 without a message also throws, so callers should check StatementsCount first.
        /// </summary>
        public DialogueStatement GetStatement(int index)
        {
            if (index != 0)
                throw new ArgumentException("There can be onlye one statement.");

            if (messageToShow == null)
                throw new Exception("There is no message to show");

            return messageToShow;
        }

        public void OnEnter(Transition transition)
        {
            var dbVariable = variable.Variable as QuestPartStateVariable;


            if (dbVariable == null)
            {
                Debug.LogError("Can't change variable. Not found");
                return;
            }
            dbVariable.State = newState;

            // The state is written before this check, so it changes even when no message is shown.
            if (messageToShow != null && dialogueWindowType.Type != null)
            {
                WindowHelher.ChangeState(true, dialogueWindowType.Type);
                DialogueWindowsManager.Instance.ShowStatement(null, messageToShow, DialogueWindowsManager.Instance.GetDialogueWindow(dialogueWindowType.Type));
            }
        }
    }
}
