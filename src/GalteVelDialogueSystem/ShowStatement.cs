using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// Dialogue statement action that shows its statement, said by its author, in a dialogue window
    /// when the node is entered.
    /// </summary>
    [MenuLocation("Dialogue system/Show statement")]
    public class ShowStatement : DialogueStatementAction, IOnEnterHandler
    {
        [SerializeField] private DialogueWindowTypeReference windowType;
        [SerializeField] private DialogueStatement authorStatement;
        [SerializeField] private DialogueStatement statement;

        public void OnEnter(Transition transition)
        {
            DialogueStateMachine dialogue = Owner as DialogueStateMachine;
            // With no window type set, the window the dialogue currently has selected is used.
            DialogueWindow window = windowType == null || windowType.Type == null
                ? (dialogue != null ? dialogue.SelectedWindow : null)
                : DialogueWindowsManager.Instance.GetDialogueWindow(windowType.Type);
            // With no author set, the dialogue's default statement author (the character's name) speaks.
            DialogueStatement author = authorStatement != null || dialogue == null ? authorStatement : dialogue.DefaultStatementAuthor;
            DialogueWindowsManager.Instance.ShowStatement(author, statement, window);
        }
    }
}
