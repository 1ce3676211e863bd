using System;
using UnityEngine;
using UnityEngine.Events;

namespace Weaponry
{
    /// <summary>
    /// A shot that was made: its start, direction, the distance it flew and whether it is a
    /// secondary segment (after a penetration or ricochet).
    /// </summary>
    [Serializable]
    public class ShootingEvent : UnityEvent<Vector3, Vector3, float, bool>
    {
    }
}
