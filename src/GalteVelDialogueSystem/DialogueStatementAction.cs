/*
 * Abstract action base for dialogue statements; adds no members.
 */
using GalteVel;

namespace GalteVelDialogueSystem
{
    public abstract class DialogueStatementAction : Action
    {

    }
}
