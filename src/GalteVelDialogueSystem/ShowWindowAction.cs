/*
 * Window visibility action that calls the inherited ChangeState with true each time its node is
 * entered.
 */
using GalteVel;

namespace GalteVelDialogueSystem
{
    [MenuLocation("Dialogue system/Windows management/Show window")]
    public class ShowWindowAction : ChangeDialogueWindowVisibilityStateAction, IOnEnterHandler
    {
        public void OnEnter(Transition transition)
        {
            ChangeState(true);
        }
    }
}
