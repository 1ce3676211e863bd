using GalteVel;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// Action held by a dialogue node exit. While it is not ready the exit's transitions can't fire;
    /// the exit hands it the node's enter, update and exit calls when it implements their handlers.
    /// </summary>
    public abstract class DialogueExitAction : StateMachineObject
    {
        public virtual bool IsReady
        {
            get
            {
                return true;
            }
        }
    }
}
