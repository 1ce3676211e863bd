/*
 * Gives AimHelper a per-target aim point: the assigned transform, or this one if none is set, plus
 * shift rotated into this object's local axes. It also supplies a curve that scales turn speed by
 * the distance ratio.
 */
using UnityEngine;

public class AutoAimDataProvider : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 shift;
    [SerializeField] private AnimationCurve mulltiplier = AnimationCurve.Linear(0f, 1, 1f, 2f);

    public Vector3 AimPosition => (target ? target.transform.position : transform.position) + transform.TransformDirection(shift);
    public float GetMultiplier(float distance) => mulltiplier.Evaluate(distance);
}
