/*
 * Compares the configured runtime platform with the one the application is running on, and negates
 * the result when invert is set.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Platforms/Is Platform")]
public class IsPlatform : Condition
{
    [SerializeField]
    private bool invert;

    [SerializeField]
    private RuntimePlatform platform;

    public override bool IsSatisfied
    {
        get
        {
            bool isPlatform = platform == Application.platform;
            if(!invert)
            {
                return isPlatform;
            }
            else
            {
                return !isPlatform;
            }
        }
    }
}
