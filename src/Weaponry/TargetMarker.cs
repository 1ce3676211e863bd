using UnityEngine;

namespace Weaponry
{
    /// <summary>
    /// Marks what turrets may aim at. They aim at the marker's position shifted by aimShift (the
    /// body's centre rather than its feet) and shoot it only while it is alive.
    /// </summary>
    public class TargetMarker : MonoBehaviour
    {
        [SerializeField] private Vector3 aimShift = new Vector3(0f, 1f, 0f);

        public Vector3 GetShiftedPosition()
        {
            return transform.position + transform.rotation * aimShift;
        }

        public bool IsShootable()
        {
            if (!isActiveAndEnabled)
                return false;
            var damagable = GetComponentInParent<IDamagable>();
            return damagable == null || !damagable.IsDead;
        }
    }
}
