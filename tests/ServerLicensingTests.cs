/*
 * Drives feature licences through each IServerLicensing call on the factory's shared instance and
 * checks the answer and the error code it leaves. The licensing assembly beside the library grants
 * no feature and holds nothing. Acquiring therefore yields every requested feature marked refused
 * with code 101, counts are zero, and releases find nothing. Each test starts from Server, which
 * resets the shared instance, and the last tests check that product and feature input is
 * validated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using LicAPI.IConnectionServer;
using Xunit;

// The server factory hands out one shared instance, and the log is read through the global
// trace listeners, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicAPI.Tests
{
    /// <summary>
    /// IServerLicensing jobs, through the factory's shared instance as a product calls it.
    /// </summary>
    public class ServerLicensingTests
    {
        private static IServerLicensing Server(string productName, string productVersion)
        {
            // The instance is shared, so requests left by an earlier test are cleared before the
            // product is set.
            IServerLicensing server = ServerLicensingFactory.CreateInstance();
            server.ResetLicenseRequestInfo();
            server.ProductName = productName;
            server.ProductVersion = productVersion;
            return server;
        }

        private static IServerLicensing ServerWithTwoFeatures()
        {
            IServerLicensing server = Server("Product", "1.0");
            Assert.True(server.AddFeatureLicenseRequestInfo("Reports", "2"));
            // The three-argument form also gives a feature version.
            Assert.True(server.AddFeatureLicenseRequestInfo("Export", "1", "1.0"));
            return server;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AcquireLicense_ListsEachRequestedFeatureRefused(bool byAlternateId)
        {
            IServerLicensing server = ServerWithTwoFeatures();
            List<LicAcquisitionFeatureStatus> features;

            // Acquiring returns true even though every feature is refused, since the per-feature
            // statuses carry the refusal; both overloads, with or without an alternate id, answer
            // alike.
            Assert.True(byAlternateId
                ? server.AcquireLicense(out features, "host1")
                : server.AcquireLicense(out features));
            // Names are sorted, so the test doesn't depend on the order the features come back in.
            Assert.Equal(new[] { "Export", "Reports" }, features.Select(f => f.FeatureName).OrderBy(n => n));
            Assert.All(features, f => Assert.False(f.Status));
            Assert.Equal(101, server.GetLicenseAcquisitionError());
        }

        [Fact]
        public void GetFeatureCount_GivesEachRequestedFeatureNoneAvailable()
        {
            IServerLicensing server = ServerWithTwoFeatures();

            // Each requested feature is listed with a count of 0 available.
            Assert.True(server.GetFeatureCount(out List<LicAcquisitionFeatureAvaliableStatus> features));
            Assert.Equal(new[] { "Export", "Reports" }, features.Select(f => f.FeatureName).OrderBy(n => n));
            Assert.All(features, f => Assert.Equal(0, f.Count));
        }

        [Fact]
        public void GetSELicensePropertyList_HasNoLicenses()
        {
            IServerLicensing server = Server("Product", "1.0");

            // With no licences the answer is No_Licenses and no property table.
            Assert.Equal(LicensePropertyStatusType.No_Licenses, server.GetSELicensePropertyList(out Hashtable properties));
            Assert.Null(properties);
        }

        [Fact]
        public void StatusAndExpiry_NothingHeld()
        {
            IServerLicensing server = ServerWithTwoFeatures();
            // The refused acquire comes first so the status queries are asked about a product
            // holding nothing.
            server.AcquireLicense(out _);

            Assert.False(server.GetLicenseStatus(out List<LicAcquisitionFeatureExpirationStatus> status));
            Assert.Null(status);
            Assert.Equal(101, server.GetLicenseAcquisitionError());
            Assert.False(server.GetLicenseExpirationDetails(out List<LicAcquisitionExpiryDetails> expiry));
            Assert.Null(expiry);
            Assert.Equal(101, server.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ReleaseLicense_IsRefused()
        {
            IServerLicensing server = Server("Product", "1.0");
            Assert.True(server.AddFeatureLicenseReleaseInfo("Reports", "2"));
            Assert.True(server.AddFeatureLicenseReleaseInfo("Export", "1", "1.0"));

            // Unlike the client's ReleaseLicense, a release of features nothing holds is reported
            // as failed with 101.
            Assert.False(server.ReleaseLicense());
            Assert.Equal(101, server.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ReleaseLicenseAll_NothingAcquired_SucceedsAndLogs()
        {
            IServerLicensing server = Server("Product", "1.0");
            StringBuilder log = new StringBuilder();
            // Logger writes through Trace, so a listener on a StringWriter captures the log; it is
            // removed in finally so it doesn't stay attached for other tests.
            TextWriterTraceListener listener = new TextWriterTraceListener(new System.IO.StringWriter(log));
            Trace.Listeners.Add(listener);
            try
            {
                Assert.True(server.ReleaseLicenseAll());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            // ReleaseLicenseAll succeeds with nothing acquired, still leaves 101, and logs that no
            // licences were acquired.
            Assert.Equal(101, server.GetLicenseAcquisitionError());
            Assert.Contains("No licenses were acquired.", log.ToString());
        }

        [Fact]
        public void ReleaseAllNodeLicenses_ReportsNothingReleased()
        {
            IServerLicensing server = Server("Product", "1.0");

            // An empty report with code 0 means nothing was released and no error was recorded.
            Assert.Equal(string.Empty, server.ReleaseAllNodeLicenses());
            Assert.Equal(0, server.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ResetLicenseRequestInfo_ClearsRequests()
        {
            IServerLicensing server = ServerWithTwoFeatures();
            Assert.True(server.AddFeatureLicenseReleaseInfo("Reports", "2"));

            // Reset drops both the request and the release lists, so both calls then fail with
            // 103.
            Assert.True(server.ResetLicenseRequestInfo());
            Assert.False(server.AcquireLicense(out _));
            Assert.Equal(103, server.GetLicenseAcquisitionError());
            Assert.False(server.ReleaseLicense());
            Assert.Equal(103, server.GetLicenseAcquisitionError());
        }

        [Theory]
        [InlineData("", "1.0", 112)]
        [InlineData("Product", "one", 133)]
        public void AcquireLicense_RejectsInvalidProduct(string productName, string productVersion, int expectedError)
        {
            IServerLicensing server = Server(productName, productVersion);

            // An empty name gives 112 and a non-numeric version 133, with no feature list
            // returned.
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

            // Request and release validate features alike: an empty name gives 113, and a negative
            // or non-numeric count gives 115.
            Assert.False(server.AddFeatureLicenseRequestInfo(featureName, featureCount));
            Assert.Equal(expectedError, server.GetLicenseAcquisitionError());
            Assert.False(server.AddFeatureLicenseReleaseInfo(featureName, featureCount, "1.0"));
            Assert.Equal(expectedError, server.GetLicenseAcquisitionError());
        }
    }
}
