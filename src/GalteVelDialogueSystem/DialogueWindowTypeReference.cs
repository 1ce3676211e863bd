/*
 * Type reference restricted to strict subclasses of DialogueWindow; DialogueWindow itself is
 * rejected.
 */
using System;
using GalteVel;

namespace GalteVelDialogueSystem
{
    [Serializable]
    public class DialogueWindowTypeReference : TypeReference
    {
        public override bool IsAllowedType(Type type)
        {
            return type.IsSubclassOf(typeof(DialogueWindow));
        }
    }
}
