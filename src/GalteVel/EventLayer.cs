/*
 * Runs a node graph to completion in response to a named event, not once per frame. When the event
 * name matches the layer name, execution starts at the default node. It follows satisfied
 * transitions within the same call until none is satisfied or a node would be revisited.
 */
using System.Collections.Generic;

namespace GalteVel
{
    public class EventLayer : NodeLayer, IOnEventHandler, IAction
    {
        public override bool CanBeAdded(System.Type type)
        {
            return type == typeof(ActionNode) || type.IsSubclassOf(typeof(ActionNode));
        }

        HashSet<Node> visitedNodes = new HashSet<Node>();

        public void OnEvent(string eventName, object eventData = null)
        {
            // Only the event whose name equals LayerName triggers a run; eventData is not used.
            if (eventName != LayerName)
            {
                return;
            }
            ActionNode currentNode = DefaultNode;
            if (currentNode == null)
            {
                return;
            }
            visitedNodes.Clear();
            currentNode.OnEnter(null);
            Transition currentTransition = null;
            while(true)
            {
                currentNode.Update();
                visitedNodes.Add(currentNode);
                // Unlike ActionsLayer, there is no ready-to-exit check: each node is updated once
                // and left as soon as a transition is satisfied.
                currentTransition = currentNode.NodeExitBehaviour.GetSatisfiedTransition();
                if (currentTransition == null)
                {
                    break;
                }
                ActionNode targetNode = currentTransition.Target.Parent.Parent as ActionNode;
                // Revisiting a node ends the run, so a cycle A to B to A stops at B, with B's
                // OnExit given null instead of the transition.
                if (visitedNodes.Contains(targetNode))
                {
                    currentNode.OnExit(null);
                    return;
                }
                currentNode.OnExit(currentTransition);
                currentNode = targetNode;
                currentNode.OnEnter(currentTransition);
            }
        }
    }
}
