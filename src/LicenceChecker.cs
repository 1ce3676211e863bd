using Licensing;

namespace GalteVel
{
    /// <summary>
    /// Whether this copy of the game may run, as the store's licence service answers it.
    /// UpdateLicenceCheck asks the service again; until it answers, LicenseChecked is false.
    /// </summary>
    public static class LicenceChecker
    {
        public static bool LicenseChecked { get; private set; }

        public static bool AccessAllowed { get; private set; }

        public static void UpdateLicenceCheck(System.Action<bool> callback)
        {
            LicenseChecked = false;
            LicenceService.CheckAccess((allowed) =>
            {
                AccessAllowed = allowed;
                LicenseChecked = true;
                if (callback != null)
                {
                    callback(allowed);
                }
            });
        }
    }
}
