/*
 * Holds the minimum and maximum angles, in degrees and -60 to 60 by default, that
 * TurretJoint.Angle clamps each set value to.
 */
using UnityEngine;

namespace Turret
{
    public class TurretJointAngleConstraint : MonoBehaviour
    {
        [SerializeField]
        private float minAngle = -60.0f;
        [SerializeField]
        private float maxAngle = 60.0f;

        public float MaxAngle
        {
            get
            {
                return maxAngle;
            }
        }

        public float MinAngle
        {
            get
            {
                return minAngle;
            }
        }
    }
}
