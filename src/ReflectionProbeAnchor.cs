/*
 * Marks where a reflection probe should sit and how large its box is, and draws that box as a
 * translucent cube in the editor while selected.
 */
using UnityEngine;

public class ReflectionProbeAnchor : MonoBehaviour
{
    [SerializeField]
    private Vector3 size;
    public Vector3 Size { get { return size; } }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.5f, 0.5f, 0.0f, 0.3f);
        Gizmos.DrawCube(transform.position, size);
    }
}
