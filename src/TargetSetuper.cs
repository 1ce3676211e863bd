/*
 * Runs in edit mode too; it only stores a serialized shooting-position Transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TargetSetuper : MonoBehaviour
{
    [SerializeField] private Transform shootingPosition;
}
