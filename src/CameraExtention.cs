/*
 * Returns the Camera on the object tagged MainCamera or its children, even if inactive.
 */
using UnityEngine;

public static class CameraExtention
{
    public static Camera GetDisabledMainCamera()
    {
        return GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>(true);
    }
}
