using ArchestrA.Utility;
using LicAPI.IConnectionClient;
using Xunit;

namespace LicAPI.Tests
{
    /// <summary>
    /// IClientLicensing jobs, through the factory as a product calls it.
    /// </summary>
    public class ClientLicensingTests
    {
        [Theory]
        [InlineData("", "1.0", "rconnect", ClientStatusCodes.InvalidProductName)]
        [InlineData("Product", "one", "rconnect", ClientStatusCodes.InvalidversioNumber)]
        [InlineData("Product", "1.0", "", ClientStatusCodes.InvalidConnection)]
        public void AddLicenseRequestInfo_RejectsInvalidRequest(string productName, string version, string connectionType, int expectedError)
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            Assert.False(client.AddLicenseRequestInfo(productName, version, connectionType, "host"));
            Assert.Equal(expectedError, client.GetLicenseAcquisitionError());
        }
    }
}
