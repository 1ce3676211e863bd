/*
 * An enter behaviour with at most one node enter, which SetNodeEnter replaces as a whole.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    public class SingleNodeEnterBehaviour : NodeEnterBehaviour
    {
        [SerializeField]
        private NodeEnter nodeEnter;
        public NodeEnter NodeEnter
        {
            get
            {
                return nodeEnter;
            }
        }

        public override bool ContainsEnter(NodeEnter enter)
        {
            // Identity check; with no enter set, a null argument also matches.
            return enter == nodeEnter;
        }

        public NodeEnter SetNodeEnter(Type type)
        {
            // The previous enter is deleted before the owner creates the new one, so at most one
            // exists per behaviour. A type that is not a NodeEnter leaves the field null.
            if (nodeEnter != null)
            {
                nodeEnter.Delete();
            }
            nodeEnter = Owner.CreateStateMachineObject(type) as NodeEnter;
            return nodeEnter;
        }

        public T SetNodeEnter<T>() where T: NodeEnter, new()
        {
            return SetNodeEnter(typeof(T)) as T;
        }
    }
}
