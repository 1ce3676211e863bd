/*
 * On state entry, applies a list of quest part state changes in order and can show a message for
 * each entry. It exposes those messages as dialogue statements, numbered only among the entries
 * that have a message, so StatementsCount and GetStatement share one numbering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalteVelDialogueSystem;

namespace GalteVel
{
    [MenuLocation("Database/Set multiple quest part state")]
    public class SetMultipleQuestPartStateDatabaseVariable : Action, IOnEnterHandler, GalteVelDialogueSystem.IStatementProvider

    {
        [Serializable]
        public class States
        {
            [SerializeField]
            [ReferenceType(typeof(QuestPartStateVariable))]
            public DatabaseVaribleReference variable;

            [SerializeField]
            public QuestPartState newState;

            [SerializeField]
            public DialogueWindowTypeReference dialogueWindowType;

            [SerializeField]
            public DialogueTextStatement messageToShow;
        }

        [SerializeField]
        List<States> states = new List<States>();

        /// <summary>
        /// Counts only the entries that carry a message, which matches the numbering GetStatement
        /// uses.
        /// </summary>
        public int StatementsCount
        {
            get
            {
                int total = 0;

                for (int i = 0; i < states.Count; i++)
                {
                    if (states[i].messageToShow != null)
                        total++;
                }

                return total;
            }
        }

        /// <summary>
        /// For example, entries [A with message, B without, C with] map index 0 to A and index 1 to
        /// C. An index at or beyond StatementsCount returns null.
        /// </summary>
        public DialogueStatement GetStatement(int messageIndex)
        {
            int messageCount = 0;


            for (int i = 0; i < states.Count; i++)
            {
                States currentState = states[i];

                if (messageCount == messageIndex && currentState.messageToShow != null)
                    return currentState.messageToShow;

                if (currentState.messageToShow != null)
                    messageCount++;
            }

            return null;
        }

        public void OnEnter(Transition transition)
        {
            for (int i = 0; i < states.Count; i++)
            {
                States currentState = states[i];

                var dbVariable = currentState.variable.Variable as QuestPartStateVariable;


                // A missing variable stops the loop. Earlier entries stay applied, and later ones
                // are not processed.
                if (dbVariable == null)
                {
                    Debug.LogError("Can't change variable. Not found");
                    return;
                }

                QuestPartState newState = currentState.newState;
                dbVariable.State = newState;

                DialogueTextStatement messageToShow = currentState.messageToShow;
                DialogueWindowTypeReference dialogueType = currentState.dialogueWindowType;

                // Shown only when both a message and a window type are set.
                // WindowHelher.ChangeState runs first with that type, and then the statement goes
                // to the manager's window for the type.
                if (messageToShow != null && dialogueType.Type != null)
                {
                    WindowHelher.ChangeState(true, dialogueType.Type);
                    DialogueWindowsManager.Instance.ShowStatement(null, messageToShow, DialogueWindowsManager.Instance.GetDialogueWindow(dialogueType.Type));
                }

            }
        }
    }
}
