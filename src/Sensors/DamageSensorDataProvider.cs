using UnityEngine;

namespace Sensors
{
    /// <summary>
    /// Marks the source of damage for the sensors of what it hits: the player's HitMaker, a rocket's
    /// launcher or a flame pass the one found on the shooter with the damage they deal.
    /// </summary>
    public class DamageSensorDataProvider : MonoBehaviour
    {
    }
}
