/*
 * Base for behaviours that hold a node's exits. Subclasses pick the satisfied transition and
 * answer exit membership, and collection deletes the behaviour when it has no parent node.
 */
namespace GalteVel
{
    public abstract class NodeExitBehaviour : NodeBehaviour, IObjectsRemovedHandler
    {
        public abstract Transition GetSatisfiedTransition();
        public abstract bool ContainsExit(NodeExit exit);


        public virtual void OnObjectsCollected()
        {
            if (Parent == null)
            {
                Delete();
            }
        }
    }
}
