/*
 * Abstract dialogue variable that must match its localizations to its parent group.
 */
using GalteVel;

namespace GalteVelDialogueSystem
{
    public abstract class DialogueStatement : Variable
    {
        public abstract void EqualizeLocalizationsWithParentGroup();
    }
}
