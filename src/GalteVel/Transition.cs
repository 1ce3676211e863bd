using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// A link from a node exit to the enter of the node it leads to. A plain transition is taken
    /// as soon as its node is ready to exit.
    /// </summary>
    public class Transition : StateMachineObject
    {
        // Written by name through reflection in NodeExit.SetTrasitionTarget.
        [SerializeField]
        private NodeEnter target;

        public NodeEnter Target
        {
            get
            {
                return target;
            }
        }
    }
}
