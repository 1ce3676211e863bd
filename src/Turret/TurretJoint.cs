/*
 * Turret joint that each frame turns its own transform toward the nearest target of a child
 * TurretTargetProvider. It rotates only about the chosen rotation axis, at a speed scaled by
 * distance through speedModifierOverDistance. Separately, setting Angle applies a clamped rotation
 * delta about the same axis, limited by an optional TurretJointAngleConstraint, and copies the
 * resulting pose onto every synchronized transform. The rotation done in Update does not change
 * the stored angle.
 */
using System.Collections.Generic;
using UnityEngine;
using Weaponry;
namespace Turret
{
    public class TurretJoint : MonoBehaviour
    {
        [SerializeField]
        private TurretJointAxis rotationAxis = TurretJointAxis.Y;
        [SerializeField]
        private TurretJointAxis forwardAxis = TurretJointAxis.Z;
        /// <summary>
        /// Sign applied to the forward axis; the default of -1 makes the negative local axis the
        /// one turned toward targets.
        /// </summary>
        [SerializeField]
        private float forwardAxisScaller = -1.0f;

        [SerializeField]
        private float rotationSpeed = 90.0f;
        /// <summary>
        /// Maps the distance to the target onto a speed multiplier; the default line goes from 1 at
        /// distance 0 to 0.2 at distance 50.
        /// </summary>
        [SerializeField]
        private AnimationCurve speedModifierOverDistance = AnimationCurve.Linear(0.0f, 1.0f, 50.0f, 0.2f);
       
        private bool transformIsChecked;
        private Transform turretTransform;

        [SerializeField]
        private List<Transform> synchronizedTransforms;

        private TurretJointAngleConstraint constraint;
        /// <summary>
        /// Lets the lookup run once, so a joint without a constraint does not call GetComponent on
        /// every Angle set; a constraint added later is not picked up.
        /// </summary>
        private bool constraintWasChecked;

        private float angle;

        private Transform TurretTransform
        {
            get
            {
                if(!transformIsChecked && turretTransform == null)
                {
                    turretTransform = transform;
                    transformIsChecked = true;
                }
                return turretTransform;
            }
        }

        public TurretJointAngleConstraint Constraint
        {
            get
            {
                if(!constraintWasChecked && constraint == null)
                {
                    constraint = GetComponent<TurretJointAngleConstraint>();
                    constraintWasChecked = true;
                }
                return constraint;
            }
        }

        public float Angle
        {
            get
            {
                return angle;
            }
            set
            {
                // A disabled joint ignores the set and keeps its current angle.
                if(!enabled)
                {
                    return;
                }
                float clampedValue = Constraint != null ? Mathf.Clamp(value, Constraint.MinAngle, Constraint.MaxAngle) : value;
                // Only the change is applied: going from angle 10 to a set of 80 with limits of
                // -60 to 60 clamps to 60 and rotates by 50 degrees about RotationAxis.
                float deltaAngle = clampedValue - angle;
                angle = clampedValue;
                Quaternion additionalRotation = Quaternion.AngleAxis(deltaAngle, RotationAxis);
                TurretTransform.rotation = additionalRotation * TurretTransform.rotation;

                for(int i = 0; i < synchronizedTransforms.Count; i++)
                {
                    Transform synchonizedTransform = synchronizedTransforms[i];
                    if(synchonizedTransform == null)
                    {
                        continue;
                    }
                    // Synchronized transforms take the joint's world position and rotation, and
                    // null entries are skipped.
                    synchonizedTransform.position = TurretTransform.position;
                    synchonizedTransform.rotation = TurretTransform.rotation;
                }
            }
        }

        public float RotationSpeed
        {
            get
            {
                return rotationSpeed;
            }
        }

        public Vector3 RotationAxis
        {
            get
            {
                // World-space direction of the chosen local axis, so it turns with the joint; an
                // enum value outside X, Y and Z yields zero.
                switch(rotationAxis)
                {
                    case TurretJointAxis.X:
                        return TurretTransform.right;
                    case TurretJointAxis.Y:
                        return TurretTransform.up;
                    case TurretJointAxis.Z:
                        return TurretTransform.forward;
                }
                return Vector3.zero;
            }
        }

        private Vector3 ForwardAxis
        {
            get
            {
                switch (forwardAxis)
                {
                    case TurretJointAxis.X:
                        return transform.right * forwardAxisScaller;
                    case TurretJointAxis.Y:
                        return transform.up * forwardAxisScaller;
                    case TurretJointAxis.Z:
                        return transform.forward * forwardAxisScaller;
                }
                return Vector3.zero;
            }
        }

        private Vector3 SideAxis
        {
            get
            {
                return Vector3.Cross(ForwardAxis, RotationAxis);
            }
        }

        public void SetRotationSpeed(float inSpeed)
        {
            rotationSpeed = inSpeed;
        }

        // Use this for initialization
        void Start()
        {
            // The provider is looked up only here, and without one Update does nothing.
            provider = GetComponentInChildren<TurretTargetProvider>();
        }

        private TurretTargetProvider provider;

        // Update is called once per frame
        void Update()
        {
            if (provider == null)
            {
                return;
            }
            TargetMarker target = provider.GetNearestTarget();
            if (target == null)
            {
                return;
            }
            Vector3 targetDirection = target.GetShiftedPosition();
            // Points from the target's shifted position to the joint, which is why it is negated
            // below.
            Vector3 offsetDirection = TurretTransform.position - targetDirection;

            // Removing the component along the rotation axis limits the turn to that single axis.
            Vector3 projectedOffsetDriection = Vector3.ProjectOnPlane(offsetDirection, RotationAxis);
            Debug.DrawLine(TurretTransform.position, offsetDirection);
            // Turns at most rotationSpeed × deltaTime × curve(distance) degrees per frame: speed
            // 90, deltaTime 0.02 and distance 25 on the default curve (0.6) give 1.08 degrees.
            Quaternion rotationTarget = Quaternion.RotateTowards(transform.rotation, Quaternion.FromToRotation(ForwardAxis, -projectedOffsetDriection.normalized) * transform.rotation, rotationSpeed * Time.deltaTime * speedModifierOverDistance.Evaluate(offsetDirection.magnitude));
            
            transform.rotation = rotationTarget;
        }

        public enum TurretJointAxis
        {
            X, Y, Z
        }
    }
}
