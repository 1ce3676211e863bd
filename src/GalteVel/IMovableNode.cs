using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// A node that can be moved on its layer's field.
    /// </summary>
    public interface IMovableNode
    {
        void MoveNode(Vector2 shift);
    }
}
