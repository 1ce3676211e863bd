using UnityEngine;

/// <summary>
/// The camera that renders the global map; clicks on the map are cast from it.
/// </summary>
public class GlobalMapCamera : Singleton<GlobalMapCamera>
{
    private Camera mapCamera;

    public Camera Camera
    {
        get
        {
            if (mapCamera == null)
            {
                mapCamera = GetComponent<Camera>();
            }
            return mapCamera;
        }
    }
}
