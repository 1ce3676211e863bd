/*
 * Per-prefab overrides that ItemInspector reads when an item is shown: the starting orientation,
 * an offset added to the drawing position, and the camera field of view (8 when not set).
 */
using UnityEngine;

public class ItemInspectorInitialParameters : MonoBehaviour
{
    [SerializeField] private Vector3 initialRotation;
    [SerializeField] private Vector3 shift = Vector3.zero;
    [SerializeField] private float fow = 8f;

    public Quaternion InitialRotation
    {
        // The rotation is stored as Euler degrees for the Inspector and converted to a quaternion
        // on every read.
        get { return Quaternion.Euler(initialRotation); }
    }

    public Vector3 Shift
    {
        get { return shift; }
    }

    public float FOW
    {
        get { return fow; }
    }
}
