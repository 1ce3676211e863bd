/*
 * Keeps the object active only on the runtime platforms listed in supportedPlatforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformDependentElement : MonoBehaviour
{
    [SerializeField]
    private List<RuntimePlatform> supportedPlatforms;

    void Start()
    {
        gameObject.SetActive(supportedPlatforms.Contains(Application.platform));
    }
}
