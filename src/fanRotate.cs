/*
 * Spins its object every frame by rotationSpeed degrees per second.
 */
using UnityEngine;

public class fanRotate : MonoBehaviour
{
    public Vector3 rotationSpeed = new Vector3(0, 0, 0);

    void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
    }
}
