/*
 * Variables group that accepts DialogueStatementsGroup plus whatever the base allows, except a
 * nested plain VariablesGroup.
 */
using System;
using GalteVel;

namespace GalteVelDialogueSystem
{
    [MenuLocation("Variables group")]
    public class DialogueSystemVariablesGroup : VariablesGroup
    {

        public override bool CanBeAdded(Type type)
        {
            return type != typeof(VariablesGroup) && (type == typeof(DialogueStatementsGroup) || base.CanBeAdded(type));
        }
    }
}
