/*
 * Lets an action locate itself in its owner state machine. ParentActionsBehavior searches Owner
 * for the NodeActionsBehaviour holding this action, and ParentNode then finds the node with that
 * behaviour. A result is cached once found, and a null result triggers a new search on the next
 * access.
 */
using System;

namespace GalteVel
{
    public class Action : StateMachineObject, IAction
    {
        NodeActionsBehaviour parentActionBehaviour;
        public NodeActionsBehaviour ParentActionsBehavior
        {
            get
            {
                if (parentActionBehaviour == null)
                    parentActionBehaviour = Owner.Find<NodeActionsBehaviour>(x => x.ContanisAction(this));

                return parentActionBehaviour;
            }
        }

        Node parentNode;
        public Node ParentNode
        {
            get
            {
                if (parentNode == null)
                    parentNode = Owner.Find<Node>(x => x.HasBehaviour(ParentActionsBehavior));

                return parentNode;
            }
        }
    }
}
