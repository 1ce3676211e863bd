/*
 * Starts a licence check on entry and reports ready once LicenceChecker.LicenseChecked becomes
 * true.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Licensing/Check licence")]
public class CheckLicence : Action, IOnEnterHandler, IContinuousAction
{
    bool IContinuousAction.IsReady => LicenceChecker.LicenseChecked;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        LicenceChecker.UpdateLicenceCheck(null);
    }
}
