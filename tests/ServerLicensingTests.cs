using System.Collections.Generic;
using LicAPI.IConnectionServer;
using Xunit;

namespace LicAPI.Tests
{
    /// <summary>
    /// IServerLicensing jobs, through the factory's shared instance as a product calls it.
    /// </summary>
    public class ServerLicensingTests
    {
        private static IServerLicensing Server(string productName, string productVersion)
        {
            IServerLicensing server = ServerLicensingFactory.CreateInstance();
            server.ResetLicenseRequestInfo();
            server.ProductName = productName;
            server.ProductVersion = productVersion;
            return server;
        }

        [Theory]
        [InlineData("", "1.0", 112)]
        [InlineData("Product", "one", 133)]
        public void AcquireLicense_RejectsInvalidProduct(string productName, string productVersion, int expectedError)
        {
            IServerLicensing server = Server(productName, productVersion);

            Assert.False(server.AcquireLicense(out List<LicAcquisitionFeatureStatus> features));
            Assert.Null(features);
            Assert.Equal(expectedError, server.GetLicenseAcquisitionError());
        }

        [Theory]
        [InlineData("", "1", 113)]
        [InlineData("Feature", "-1", 115)]
        [InlineData("Feature", "two", 115)]
        public void AddFeatureInfo_RejectsInvalidFeature(string featureName, string featureCount, int expectedError)
        {
            IServerLicensing server = Server("Product", "1.0");

            Assert.False(server.AddFeatureLicenseRequestInfo(featureName, featureCount));
            Assert.Equal(expectedError, server.GetLicenseAcquisitionError());
            Assert.False(server.AddFeatureLicenseReleaseInfo(featureName, featureCount, "1.0"));
            Assert.Equal(expectedError, server.GetLicenseAcquisitionError());
        }
    }
}
