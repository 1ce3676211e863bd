/*
 * An exit behaviour with a single node exit. Enter, update and exit calls are forwarded to that
 * exit when it implements the matching handler, and transition selection is delegated to it
 * entirely.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    public class SingleNodeExitBehaviour : NodeExitBehaviour, IOnEnterHandler, IAction, IOnExitHandler, IOnUpdateHandler
    {
        [SerializeField]
        private NodeExit nodeExit;
        public NodeExit NodeExit
        {
            get
            {
                return nodeExit;
            }
        }

        public void OnEnter(Transition transition)
        {
            // With no exit set, or an exit without the handler, the call does nothing.
            var onEnter = nodeExit as IOnEnterHandler;
            if (onEnter != null)
            {
                onEnter.OnEnter(transition);
            }
        }

        public void OnExit(Transition transition)
        {
            var onExit = nodeExit as IOnExitHandler;
            if (onExit != null)
            {
                onExit.OnExit(transition);
            }
        }

        public void Update()
        {
            var onUpdate = nodeExit as IOnUpdateHandler;
            if (onUpdate != null)
            {
                onUpdate.Update();
            }
        }

        public NodeExit SetNodeExit(Type type)
        {
            // The old exit is deleted before its replacement is created, so nothing on it is
            // carried over.
            if (nodeExit != null)
            {
                nodeExit.Delete();
            }
            nodeExit = Owner.CreateStateMachineObject(type) as NodeExit;
            return nodeExit;
        }

        public T SetNodeExit<T>() where T: NodeExit, new()
        {
            return SetNodeExit(typeof(T)) as T;
        }

        public override Transition GetSatisfiedTransition()
        {
            // Needs an exit set with SetNodeExit first; it is dereferenced without a null check.
            return nodeExit.GetSatisfiedTransition();
        }

        public override bool ContainsExit(NodeExit exit)
        {
            return exit == nodeExit;
        }
    }
}
