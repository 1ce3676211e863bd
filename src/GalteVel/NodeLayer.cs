using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// A layer of nodes with a default node, the one its machine starts from.
    /// </summary>
    public abstract class NodeLayer : Layer, IObjectsRemovedHandler
    {
        [SerializeField]
        protected List<Node> nodes = new List<Node>();

        [SerializeField]
        protected ActionNode defaultNode;

        public ActionNode DefaultNode
        {
            get
            {
                return defaultNode;
            }
            set
            {
                defaultNode = value;
            }
        }

        public bool ContainsNode(Node node)
        {
            return nodes.Contains(node);
        }

        public virtual bool CanBeAdded(Type type)
        {
            return type == typeof(Node) || type.IsSubclassOf(typeof(Node));
        }

        /// <summary>
        /// Creates the node through the owner and lists it here; a type the layer does not take is
        /// logged and gives null.
        /// </summary>
        public virtual T CreateNode<T>() where T : Node
        {
            if (!CanBeAdded(typeof(T)))
            {
                Debug.LogError($"{typeof(T).Name} can't be added to layer {LayerName}");
                return null;
            }
            var node = Owner.CreateStateMachineObject<T>();
            nodes.Add(node);
            return node;
        }

        public virtual void OnObjectsCollected()
        {
            nodes.RemoveAll(x => x == null);
        }
    }
}
