using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// Base for actions that show or hide a dialogue window: the window of the chosen type, or the
    /// dialogue's selected window when no type is chosen.
    /// </summary>
    public abstract class ChangeDialogueWindowVisibilityStateAction : Action
    {
        [SerializeField]
        private DialogueWindowTypeReference windowType;

        protected void ChangeState(bool state)
        {
            if (windowType == null || windowType.Type == null)
            {
                DialogueStateMachine dialogue = Owner as DialogueStateMachine;
                if (dialogue == null || dialogue.SelectedWindow == null)
                {
                    Debug.LogError("No dialogue window to change");
                    return;
                }
                dialogue.SelectedWindow.IsVisible = state;
                return;
            }
            WindowHelher.ChangeState(state, windowType.Type);
        }
    }
}
