// Stand-in for the licensing assembly's LicenseServerInfo. The licence server it would query
// can't be had here: the primary server is never available and no backup is configured.
using LicAPIConnection;

namespace LicAPI.LicAPI
{
    /// <summary>
    /// Status of the configured licence servers.
    /// </summary>
    public class LicenseServerInfo
    {
        public LicenseServeStatus FetchLicenseServerStatus()
        {
            return new LicenseServeStatus
            {
                PrimaryLsStatus = LicenseServerAvailabilityStatus.NotAvailable,
                BackupLsStatus = LicenseServerAvailabilityStatus.NotConfigured
            };
        }
    }
}
