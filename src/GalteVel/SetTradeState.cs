/*
 * Turns the bottom buttons of the main dialogue window on or off, which the error text ties to
 * trading. If the manager returns no such window, the action logs an error and does nothing.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Dialogue system/Set trade state")]
    public class SetTradeState : Action, IOnEnterHandler
    {
        [SerializeField]
        bool state;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            var window = GalteVelDialogueSystem.DialogueWindowsManager.Instance.GetDialogueWindow<GalteVelDialogueSystem.MainDialogueWindow>();

            if (window == null)
            {
                Debug.LogError("There are no window to lock trading");
                return;
            }
            window.SetBottomButtonsState(state);
        }
    }
}
