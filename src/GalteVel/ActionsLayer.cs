/*
 * Runs a node graph one step per update. The current node starts as the default node and is
 * updated on each call. Once it is ready to exit, its exit behaviour picks a transition, and
 * control moves to the node that owns that transition's target. The current node persists across
 * calls. ResetCurrentNode clears it, so the next update re-enters the default node with a null
 * transition.
 */
using System;

namespace GalteVel
{
    public class ActionsLayer : NodeLayer, IUpdatableLayer
    {
        Node currentNode;
        public Node CurrentNode
        {
            get
            {
                return currentNode;
            }
            set
            {
                currentNode = value;
            }
        }

        protected void ResetCurrentNode()
        {
            currentNode = null;
        }

        /// <summary>
        /// Order per call: enter the default node if none is current, update the current node, then
        /// leave it only when it reports ready to exit and a transition is satisfied. A node
        /// entered on a call is also updated on that same call.
        /// </summary>
        public virtual void UpdateLayer()
        {
            if (currentNode == null)
            {
                currentNode = DefaultNode;
                if (currentNode != null)
                {
                    currentNode.OnEnter(null);
                }
            }
            if (currentNode != null)
            {
                currentNode.Update();
            }
            else
            {
                return;
            }
            if (!(currentNode as ActionNode).IsReadyToExit)
            {
                return;
            }
            var exitBehaviour = currentNode.NodeExitBehaviour;
            if (exitBehaviour == null)
            {
                return;
            }
            var transition = exitBehaviour.GetSatisfiedTransition();
            if (transition != null)
            {
                // Target is a NodeEnter; its Parent is the enter behaviour, and that behaviour's
                // Parent is the node. OnExit runs before the switch and OnEnter after it, and both
                // receive the transition taken.
                var nextNode = transition.Target.Parent.Parent;
                currentNode.OnExit(transition);
                currentNode = nextNode;
                currentNode.OnEnter(transition);
            }
        }

        /// <summary>
        /// The first node created becomes the default node, so the layer starts from it unless
        /// DefaultNode is changed.
        /// </summary>
        public override T CreateNode<T>()
        {
            var result = base.CreateNode<T>() as ActionNode;
            if (DefaultNode == null)
            {
                DefaultNode = result;
            }
            return result as T;
        }

        public override bool CanBeAdded(Type type)
        {
            // Only the exact ActionNode type is accepted, not its subclasses.
            return type == typeof(ActionNode);
        }

        public override void OnObjectsCollected()
        {
            base.OnObjectsCollected();
            if (defaultNode == null)
            {
                defaultNode = null;
            }
        }
    }
}
