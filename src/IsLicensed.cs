/*
 * True when the licence result matches shouldBeAllowed; with shouldBeAllowed false it holds when
 * access is denied.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Licensing/Is Lisenced")]
public class IsLicensed : Condition
{
    [SerializeField] bool shouldBeAllowed = true;

    public override bool IsSatisfied
    {
        get
        {
            // The licence check must have finished first; until then this logs an error and yields
            // false.
            if (!LicenceChecker.LicenseChecked)
            {
                Debug.LogError("You can't check license before you updated state");
                return false;
            }
            return LicenceChecker.AccessAllowed == shouldBeAllowed;
        }
    }
}
