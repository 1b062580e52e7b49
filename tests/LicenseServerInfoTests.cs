/*
 * Checks the licence server status read through LicenseServerInfoFactory, both with the licensing
 * assembly present and with it missing.
 */
using LicAPIConnection;
using Xunit;

namespace LicAPI.Tests
{
    /// <summary>
    /// ILicenseServerInfo job, through the factory as a product calls it.
    /// </summary>
    public class LicenseServerInfoTests
    {
        [Fact]
        public void FetchLicenseServerStatus_GivesLicensingAssemblyStatus()
        {
            ILicenseServerInfo info = LicenseServerInfoFactory.CreateInstance();

            LicenseServeStatus status = info.FetchLicenseServerStatus();

            // The primary and backup statuses are passed through from the licensing assembly's
            // answer, with no error recorded.
            Assert.Equal(LicenseServerAvailabilityStatus.NotAvailable, status.PrimaryLsStatus);
            Assert.Equal(LicenseServerAvailabilityStatus.NotConfigured, status.BackupLsStatus);
            Assert.Equal(0, info.GetLicenseServerInfoError());
        }

        [Fact]
        public void FetchLicenseServerStatus_LicensingAssemblyMissing_Gives301()
        {
            dynamic info = WithoutLicensingAssembly.Create("LicAPIConnection.LicenseServerInfoFactory");

            dynamic status = info.FetchLicenseServerStatus();

            // The copy's enum belongs to another load context, so it is compared by name; even
            // without the assembly a status comes back, with primary NotAvailable and code 301.
            Assert.Equal("NotAvailable", status.PrimaryLsStatus.ToString());
            Assert.Equal(301, info.GetLicenseServerInfoError());
        }
    }
}
