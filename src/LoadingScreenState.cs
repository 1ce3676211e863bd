/*
 * Passes when the splash screen's active state equals expected, so a transition can wait for a
 * loading screen to show or to close.
 */
using GalteVel;

[MenuLocation("Scene management/Loading screen state")]
public class LoadingScreenState : Condition
{
    [UnityEngine.SerializeField]
    private bool expected;

    public override bool IsSatisfied { get { return UIManager.Instance.IsSplashScreenActive == expected; } }
}
