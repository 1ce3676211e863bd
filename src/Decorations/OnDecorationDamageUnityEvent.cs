using System;
using UnityEngine.Events;

namespace Decorations
{
    /// <summary>
    /// Raised by a destroyable decoration with the damage it took.
    /// </summary>
    [Serializable]
    public class OnDecorationDamageUnityEvent : UnityEvent<float>
    {
    }
}
