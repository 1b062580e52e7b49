/*
 * Drives a client connection licence through each IClientLicensing call and checks both the answer
 * and the error code left behind. The licensing assembly beside the library refuses every
 * connection with code 101 and holds nothing. Acquire calls are therefore expected to fail, while
 * release, status and check-out calls show how an empty holding is reported. Request handling is
 * checked by reading the request object the client built, and one test uses a library copy with no
 * licensing assembly to reach code 301.
 */
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using ArchestrA.Utility;
using LicAPI.IConnectionClient;
using LicAPI.IConnectionServer;
using Xunit;

namespace LicAPI.Tests
{
    /// <summary>
    /// IClientLicensing jobs, through the factory as a product calls it.
    /// </summary>
    public class ClientLicensingTests
    {
        /// <summary>
        /// Reads a property of the request that ConnClient built for the licensing assembly.
        /// </summary>
        private static string Request(IClientLicensing client, string property)
        {
            // Reflection reaches the private inputParams field, so this works only while the
            // factory returns a ConnClient; the request's type comes from the licensing assembly,
            // hence the second reflective lookup, and ToString turns an enum property into its
            // name.
            object request = typeof(ConnClient)
                .GetField("inputParams", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(client);
            return request.GetType().GetProperty(property).GetValue(request).ToString();
        }

        /// <summary>
        /// A client whose rconnect request has been refused, so that it holds nothing.
        /// </summary>
        private static IClientLicensing RefusedClient()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();
            client.AddLicenseRequestInfo("Product", "1.0", "rconnect", "host1");
            // The refused acquire leaves error 101 set, which later calls are checked against.
            client.AcquireLicense();
            return client;
        }

        [Fact]
        public void GetDeviceIdentity_GivesHostNameUpperCased()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            Assert.True(client.GetDeviceIdentity(out string deviceId));
            // The identity is the host name upper-cased with the invariant culture, with no
            // platform suffix added.
            Assert.Equal(Dns.GetHostName().ToUpperInvariant(), deviceId);
        }

        /// <summary>
        /// rconnect and rwconnect keep the product name as given, while historian is appended to it
        /// after a hyphen.
        /// </summary>
        [Theory]
        [InlineData("rconnect", "Product")]
        [InlineData("rwconnect", "Product")]
        [InlineData("historian", "Product-historian")]
        public void AcquireLicense_IsRefused(string connectionType, string requestedName)
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();
            client.GetDeviceIdentity(out string deviceId);

            Assert.True(client.AddLicenseRequestInfo("Product", "1.0", connectionType, deviceId));
            Assert.Equal(requestedName, Request(client, "Name"));
            Assert.False(client.AcquireLicense());
            Assert.Equal(101, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void AcquireAndReserveLicense_WithUserName_IsRefused()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            // The five-argument overload also stores the user name on the request.
            Assert.True(client.AddLicenseRequestInfo("Product", "1.0", "rwconnect", "host1", "operator"));
            Assert.Equal("operator", Request(client, "UserName"));
            Assert.False(client.AcquireAndReserveLicense());
            Assert.Equal(101, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void AcquireAndRelease_LicensingAssemblyMissing_Give301()
        {
            // dynamic is used because the copy's types come from another load context and can't be
            // cast to this assembly's interfaces.
            dynamic client = WithoutLicensingAssembly.Create("LicAPI.IConnectionClient.ClientLicensingFactory");

            Assert.False(client.AcquireLicense());
            // Both calls fail with 301 when the licensing assembly can't be loaded.
            Assert.Equal(301, client.GetLicenseAcquisitionError());
            Assert.False(client.ReleaseLicense());
            Assert.Equal(301, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ReleaseLicense_NothingHeld_Succeeds()
        {
            IClientLicensing client = RefusedClient();

            // Release succeeds with nothing held, though the error still reads NoProductLicense.
            Assert.True(client.ReleaseLicense());
            Assert.Equal(ClientStatusCodes.NoProductLicense, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ReleaseAllLicenses_NothingHeld_Succeeds()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            // Releasing all for a device holding nothing counts as success, with NoProductLicense
            // left as the code.
            Assert.True(client.AddReleaseAllRequestInfo("string", "host1"));
            Assert.True(client.ReleaseAllLicenses());
            Assert.Equal(ClientStatusCodes.NoProductLicense, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ReleaseAllNodeLicenses_ReportsNothingReleased()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            // The empty report and code 0 show nothing was released and no error was recorded.
            Assert.Equal(string.Empty, client.ReleaseAllNodeLicenses("string", "HOST1.2"));
            Assert.Equal(0, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void IsCheckOutLicenseExists_NothingCheckedOut()
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            Assert.False(client.IsCheckOutLicenseExists("HOST1.2"));
            Assert.Equal(0, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void StatusAndExpiry_NothingHeld()
        {
            IClientLicensing client = RefusedClient();

            // With nothing held, both queries return false and null lists and leave
            // NoProductLicense as the code.
            Assert.False(client.GetLicenseStatus(out List<LicAcquisitionFeatureExpirationStatus> status));
            Assert.Null(status);
            Assert.Equal(ClientStatusCodes.NoProductLicense, client.GetLicenseAcquisitionError());
            Assert.False(client.GetLicenseExpirationDetails(out List<LicAcquisitionExpiryDetails> expiry));
            Assert.Null(expiry);
            Assert.Equal(ClientStatusCodes.NoProductLicense, client.GetLicenseAcquisitionError());
        }

        [Fact]
        public void ResetLicenseRequestInfo_ClearsError()
        {
            IClientLicensing client = RefusedClient();

            // Reset clears the code left by the refused acquire back to 0.
            Assert.True(client.ResetLicenseRequestInfo());
            Assert.Equal(0, client.GetLicenseAcquisitionError());
        }

        /// <summary>
        /// " host1 " is trimmed, upper-cased and given the ".2" suffix from
        /// DeviceIDPlatformInfoDefault; "host1.2" already ends in ".2" and is kept as it is, lower
        /// case included, so the suffix is not doubled.
        /// </summary>
        [Theory]
        [InlineData(" host1 ", "HOST1.2")]
        [InlineData("host1.2", "host1.2")]
        public void AddLicenseRequestInfo_SuffixesDeviceIdOnce(string deviceId, string expected)
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            Assert.True(client.AddLicenseRequestInfo("Product", "1.0", "rconnect", deviceId));
            Assert.Equal(expected, Request(client, "DeviceId"));
        }

        /// <summary>
        /// Both overloads reject the same bad input with the same code: an empty product name, a
        /// non-numeric version such as "one", or an empty connection type.
        /// </summary>
        [Theory]
        [InlineData("", "1.0", "rconnect", ClientStatusCodes.InvalidProductName)]
        [InlineData("Product", "one", "rconnect", ClientStatusCodes.InvalidversioNumber)]
        [InlineData("Product", "1.0", "", ClientStatusCodes.InvalidConnection)]
        public void AddLicenseRequestInfo_RejectsInvalidRequest(string productName, string version, string connectionType, int expectedError)
        {
            IClientLicensing client = ClientLicensingFactory.CreateInstance();

            Assert.False(client.AddLicenseRequestInfo(productName, version, connectionType, "host1"));
            Assert.Equal(expectedError, client.GetLicenseAcquisitionError());
            Assert.False(client.AddLicenseRequestInfo(productName, version, connectionType, "host1", "operator"));
            Assert.Equal(expectedError, client.GetLicenseAcquisitionError());
        }
    }
}
