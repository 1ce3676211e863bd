/*
 * Base for behaviours that hold a node's enters. Subclasses answer membership via ContainsEnter,
 * and collection deletes any behaviour whose Parent is null.
 */
namespace GalteVel
{
    public abstract class NodeEnterBehaviour : NodeBehaviour, IObjectsRemovedHandler
    {
        public abstract bool ContainsEnter(NodeEnter enter);

        public void OnObjectsCollected()
        {
            if (Parent == null)
            {
                Delete();
            }
        }
    }
}
