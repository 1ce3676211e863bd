using System;
using UnityEngine.Events;

namespace Decorations
{
    /// <summary>
    /// Raised by a destroyable decoration when it is destroyed.
    /// </summary>
    [Serializable]
    public class OnDecorationDestroyed : UnityEvent
    {
    }
}
