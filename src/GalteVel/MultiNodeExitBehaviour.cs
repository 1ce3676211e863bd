/*
 * An exit behaviour that owns an ordered list of node exits, created through the owning state
 * machine, and treats them as one. Enter, update and exit calls are forwarded to each exit that
 * handles them. The first exit in list order with a satisfied transition decides where the node
 * goes. Null entries are skipped at run time and purged when objects are collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    public class MultiNodeExitBehaviour : NodeExitBehaviour, IOnEnterHandler, IAction, IOnExitHandler, IOnUpdateHandler
    {
        [SerializeField]
        protected List<NodeExit> nodeExits = new List<NodeExit>();

        public int NodeExitsCount
        {
            get
            {
                return nodeExits.Count;
            }
        }

        public NodeExit GetNodeExit(int index)
        {
            // Out-of-range indexes return null instead of throwing.
            if (index < 0 || index >= nodeExits.Count)
            {
                return null;
            }
            return nodeExits[index];
        }
        
        public override bool ContainsExit(NodeExit exit)
        {
            return nodeExits.Contains(exit);
        }

        /// <summary>
        /// Earlier exits take priority; later exits are not consulted once an earlier one yields a
        /// transition.
        /// </summary>
        public override Transition GetSatisfiedTransition()
        {
            for (int i = 0; i < nodeExits.Count; i++)
            {
                var nodeExit = nodeExits[i];
                if (nodeExit == null)
                {
                    continue;
                }
                var transition = nodeExit.GetSatisfiedTransition();
                // Tested through Transition's implicit bool conversion rather than a reference
                // comparison with null.
                if (transition)
                {
                    return transition;
                }
            }
            return null;
        }

        public NodeExit AddExit(Type type)
        {
            // Rejected types are logged and yield null. Accepted ones are created by the owner and
            // appended, so they are consulted last.
            if (!CanBeAdded(type))
            {
                Debug.LogError("Can't add "+ type.Name);
                return null;
            }
            var nodeExit = Owner.CreateStateMachineObject(type) as NodeExit;
            nodeExits.Add(nodeExit);
            return nodeExit;
        }

        public T AddExit<T>() where T : NodeExit, new()
        {
            return AddExit(typeof (T)) as T;
        }

        public bool CanBeAdded<T>() where T : NodeExit, new()
        {
            return CanBeAdded(typeof (T));
        }

        public virtual bool CanBeAdded(Type type)
        {
            return type == typeof(NodeExit) || type.IsSubclassOf(typeof(NodeExit));
        }


        public override void OnObjectsCollected()
        {
            // The base call may delete this behaviour when it has no parent node; null exits are
            // removed afterwards either way.
            base.OnObjectsCollected();
            nodeExits.RemoveAll((x) => x == null);
        }

        /// <summary>
        /// Each exit's handler receives the same incoming transition; exits without the interface
        /// are skipped.
        /// </summary>
        public virtual void OnEnter(Transition transition)
        {
            for (int i = 0; i < nodeExits.Count; i++)
            {
                var nodeExit = nodeExits[i];
                if (nodeExit == null)
                {
                    continue;
                }
                var onEnter = nodeExit as IOnEnterHandler;
                if (onEnter != null)
                {
                    onEnter.OnEnter(transition);
                }
            }
        }

        public virtual void OnExit(Transition transition)
        {
            for (int i = 0; i < nodeExits.Count; i++)
            {
                var nodeExit = nodeExits[i];
                if (nodeExit == null)
                {
                    continue;
                }
                var onExit = nodeExit as IOnExitHandler;
                if (onExit != null)
                {
                    onExit.OnExit(transition);
                }
            }
        }

        public virtual void Update()
        {
            for (int i = 0; i < nodeExits.Count; i++)
            {
                var nodeExit = nodeExits[i];
                if (nodeExit == null)
                {
                    continue;
                }
                var onUpdate = nodeExit as IOnUpdateHandler;
                if (onUpdate != null)
                {
                    onUpdate.Update();
                }
            }
        }
    }
}
