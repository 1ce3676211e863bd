/*
 * Base for a node's exit, which owns outgoing transitions and reports which one is satisfied.
 * Connect checks CanBeConnected and lets the subclass create and store the transition in
 * DoConnect. It then writes the target enter into the transition's private field by reflection.
 * The owning exit behaviour is found lazily through the state machine.
 */
using System;

namespace GalteVel
{
    public abstract class NodeExit : StateMachineObject, IObjectsRemovedHandler
    {
        private NodeExitBehaviour parent;
        public abstract Transition GetSatisfiedTransition();

        public NodeExitBehaviour Parent
        {
            get
            {
                if (parent == null)
                {
                    // Cached once found; until some exit behaviour contains this exit, each access
                    // searches again.
                    parent = Owner.Find<NodeExitBehaviour>((x) => x.ContainsExit(this));
                }
                return parent;
            }
        }
        
        public virtual bool CanBeConnected(NodeEnter enter, Type transitionType)
        {
            // The base class checks that the type is Transition or derives from it, and that the
            // enter accepts this exit and type.
            return IsTransitionTypeAllowed(transitionType) && enter.CanBeConnected(this, transitionType);
        }

        public bool CanBeConnected<T>(NodeEnter enter) where T: Transition, new()
        {
            return CanBeConnected(enter, typeof(T));
        }

        public virtual bool IsTransitionTypeAllowed(Type transitionType)
        {
            // Accepts Transition and any type derived from it.
            return transitionType == typeof (Transition) || transitionType.IsSubclassOf(typeof (Transition));
        }

        public bool IsTransitionTypeAllowed<T>() where T : Transition, new()
        {
            return IsTransitionTypeAllowed(typeof (T));
        }

        public void Connect<T>(NodeEnter enter) where T: Transition, new()
        {
            Connect(enter, typeof(T));
        }

        public void Connect(NodeEnter enter, Type transitionType)
        {
            // A refused connection is only logged, and nothing is created.
            if (!CanBeConnected(enter, transitionType))
            {
                UnityEngine.Debug.Log("Can't be connected");
                return;
            }
            var transition = DoConnect(enter, transitionType);
            // A null result from DoConnect leaves nothing to target.
            if (transition != null)
            {
                SetTrasitionTarget(enter, transition);
            }
        }

        protected abstract Transition DoConnect(NodeEnter enter, Type transitionType);

        protected void SetTrasitionTarget(NodeEnter target, Transition transition)
        {
            // The field named "target" is looked up across the Transition type hierarchy and set
            // directly, without going through any Transition member.
            ReflectionHelper.GetFieldInfoFullHierarchy("target", typeof(Transition)).SetValue(transition, target);
        }

        protected virtual Transition CreateTransition(Type type)
        {
            return Owner.CreateStateMachineObject(type) as Transition;
        }

        public abstract bool HasTransition(Transition transition);
        public abstract int TransitionsCount { get; }
        public abstract Transition GetTransition(int index);

        public abstract void OnObjectsCollected();
    }
}
