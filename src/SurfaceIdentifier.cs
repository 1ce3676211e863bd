using UnityEngine;

/// <summary>
/// Names the surface of its object for footsteps: the id of its sounds in FootStepManager.
/// </summary>
public class SurfaceIdentifier : MonoBehaviour
{
    [SerializeField]
    int id;

    public int Id => id;
}
