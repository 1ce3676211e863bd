/*
 * Declares an empty MonoBehaviour component that adds no behaviour.
 */
using UnityEngine;

namespace Turrets
{
    public class TargetRotationFollower : MonoBehaviour
    {
    }
}
