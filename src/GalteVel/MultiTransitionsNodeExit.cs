/*
 * A node exit holding an ordered list of outgoing transitions. The base class Connect creates a
 * transition here through DoConnect and then sets its target. Enter, update and exit calls are
 * forwarded to transitions that handle them. GetSatisfiedTransition returns the first transition
 * that is either unconditional or satisfied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    public class MultiTransitionsNodeExit : NodeExit, IOnEnterHandler, IAction, IOnUpdateHandler, IOnExitHandler
    {
        [SerializeField]
        private List<Transition> transitions = new List<Transition>();

        public override int TransitionsCount
        {
            get
            {
                return transitions.Count;
            }
        }

        public override Transition GetTransition(int index)
        {
            // No bounds check: an index outside 0..TransitionsCount-1 throws from the list.
            return transitions[index];
        }

        public virtual void OnEnter(Transition inTransition)
        {
            for (int i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                var onEnter = transition as IOnEnterHandler;
                if (onEnter != null)
                {
                    onEnter.OnEnter(inTransition);
                }
            }
        }

        public virtual void OnExit(Transition inTransition)
        {
            for (int i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                var onExit = transition as IOnExitHandler;
                if (onExit != null)
                {
                    onExit.OnExit(inTransition);
                }
            }
        }

        public virtual void Update()
        {
            for (int i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                var onUpdate = transition as IOnUpdateHandler;
                if (onUpdate != null)
                {
                    onUpdate.Update();
                }
            }
        }

        /// <summary>
        /// Transitions whose target is gone are deleted. The list is then filtered again, so
        /// entries that compare equal to null after Delete are dropped.
        /// </summary>
        public override void OnObjectsCollected()
        {
            transitions.RemoveAll((x) => x == null);
            for (int i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                if (transition.Target == null)
                {
                    transition.Delete();
                }
            }
            transitions.RemoveAll((x) => x == null);
        }

        protected override Transition DoConnect(NodeEnter enter, Type transitionType)
        {
            // The enter is not used here; the base Connect sets the target once this returns.
            var transition = CreateTransition(transitionType);
            transitions.Add(transition);
            return transition;
        }

        public override Transition GetSatisfiedTransition()
        {
            for (int i = 0; i < transitions.Count; i++)
            {
                var transition = transitions[i];
                var conditionalTransition = transition as IConditionalTransition;
                // A non-conditional transition is taken at once. For example, with [conditional
                // unsatisfied, plain, conditional satisfied], the plain one at index 1 is
                // returned.
                if (conditionalTransition == null && transition != null || conditionalTransition != null && conditionalTransition.IsSatisfied)
                {
                    return transition;
                }
            }
            return null;
        }

        public override bool HasTransition(Transition transition)
        {
            return transitions.Contains(transition);
        }
    }
}
