/*
 * Node exit behaviour that accepts only DialogueNodeExit types and offers the first transition, in
 * exit index order, that one of its dialogue exits reports satisfied.
 */
using System;
using GalteVel;

namespace GalteVelDialogueSystem
{
    public class DialogueNodeExitBehaviour : MultiNodeExitBehaviour
    {
        public override bool CanBeAdded(Type type)
        {
            return type == typeof(DialogueNodeExit) || type.IsSubclassOf(typeof(DialogueNodeExit));
        }
        public override Transition GetSatisfiedTransition()
        {
            for(int i = 0; i < NodeExitsCount; i++)
            {
                DialogueNodeExit nodeExit = GetNodeExit(i) as DialogueNodeExit;
                // Exits of other types are skipped, and an exit whose action is not ready returns
                // null, so a later exit can win.
                if(nodeExit == null)
                {
                    continue;
                }
                Transition transition = nodeExit.GetSatisfiedTransition();
                if(transition != null)
                {
                    return transition;
                }
            }
            return null;
        }
    }
}
