/*
 * Action node type with no added members; DialogueLayer accepts it explicitly.
 */
using GalteVel;

namespace GalteVelDialogueSystem
{
    public class DialogueStatementNode : ActionNode
    {

    }
}
