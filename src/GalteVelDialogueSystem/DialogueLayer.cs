/*
 * Action layer that also accepts DialogueStatementNode, besides every type its base layer allows.
 */
using System;
using GalteVel;

namespace GalteVelDialogueSystem
{
    [MenuLocation("Dialogue layer")]
    public class DialogueLayer : ActionsLayer
    {

        public override bool CanBeAdded(Type type)
        {
            return base.CanBeAdded(type) || type == typeof(DialogueStatementNode);
        }
    }
}
