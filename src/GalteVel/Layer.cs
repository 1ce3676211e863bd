/*
 * A named layer of a state machine with a serialized viewport over a fixed field from -2000 to
 * 2000 on both axes, and a lazily resolved link to the group that lists it.
 */
using System;
using UnityEngine;

namespace GalteVel
{
    public class Layer : StateMachineObject
    {
        [SerializeField]
        private Viewport viewport = new Viewport(new Rect(-2000, -2000, 4000, 4000));
        public Viewport Viewport
        {
            get
            {
                return viewport;
            }
        }
        public virtual Rect LayerSize
        {
            get
            {
                return new Rect(-2000, -2000, 4000, 4000);
            }
        }

        private Group parentGroup;
        public Group ParentGroup
        {
            get
            {
                if (parentGroup == null)
                {
                    // Looks for a group that directly contains this layer. A null result is not
                    // cached, so the search repeats on each access.
                    parentGroup = Owner.Find<Group>((x) => x.Contains(this, false));
                }
                return parentGroup;
            }
        }

        [SerializeField]
        private string layerName = "Layer";
        /// <summary>
        /// An empty or null value re-enters the setter with "Layer", which then stores that
        /// default.
        /// </summary>
        public string LayerName { get { return layerName; } set { if (string.IsNullOrEmpty(value)) LayerName = "Layer"; else layerName = value; } }
    }
}
