/*
 * The entry point of a node that transitions target. It finds the enter behaviour that owns it by
 * asking the state machine, and deletes itself when collection finds no such owner.
 */
using System;

namespace GalteVel
{
    public class NodeEnter : StateMachineObject, IObjectsRemovedHandler
    {
        private NodeEnterBehaviour parent;
        private NodeEnterBehaviour enterBehaviour;

        public NodeEnterBehaviour Parent
        {
            get
            {
                if (parent == null)
                {
                    // Cached once found; while no behaviour contains this enter, the search
                    // repeats on every access.
                    parent = Owner.Find<NodeEnterBehaviour>((x) => x.ContainsEnter(this));
                }
                return parent;
            }
        }

        public virtual bool CanBeConnected(NodeExit obj, Type transitionType)
        {
            // Accepts every exit and transition type by default. Subclasses can restrict
            // connections, and NodeExit.CanBeConnected consults this.
            return true;
        }

        public bool CanBeConnected<T>(NodeExit exit) where T: Transition, new()
        {
            return CanBeConnected(exit, typeof(T));
        }

        public void OnObjectsCollected()
        {
            // Uses Parent, so a missing owner triggers a fresh search before deletion.
            if (Parent == null)
            {
                Delete();
            }
        }

        public NodeEnterBehaviour BehaviourOwner
        {
            get
            {
                if (enterBehaviour == null)
                {
                    // Same lookup as Parent, cached in its own field.
                    enterBehaviour = Owner.Find<NodeEnterBehaviour>((x) => x.ContainsEnter(this));
                }
                return enterBehaviour;
            }
        }
        
    }
}
