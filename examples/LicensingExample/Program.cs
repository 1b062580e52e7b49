/*
 * Runs one pass through the library's licensing calls from the command line and prints each answer
 * with the error code read right after it. Features are requested on the server licensing object,
 * acquired together, counted, then registered for release and released. A client connection
 * licence is then requested for this device, and the licence servers' status is read last. A
 * failing step never stops the later ones.
 */
using System;
using System.Collections.Generic;
using LicAPI.IConnectionClient;
using LicAPI.IConnectionServer;
using LicAPIConnection;

namespace LicensingExample
{
    /// <summary>
    /// Requests feature and client connection licences for a product, as a product would, and
    /// prints what the library answers.
    /// Arguments: product version feature:count [feature:count ...] connectionType
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Four arguments is the least that leaves one feature between the version and the
            // connection type.
            if (args.Length < 4)
            {
                Console.WriteLine("usage: <product> <version> <feature:count>... <connection type>");
                return 1;
            }

            string productName = args[0];
            string version = args[1];
            // The connection type is always the last argument, so any number of features can sit
            // before it.
            string connectionType = args[^1];
            // Each feature splits at its first colon only: "Reports:2" gives ["Reports", "2"], and
            // a bare "Export" gives ["Export"], whose count is then passed as null.
            string[][] features = Array.ConvertAll(args[2..^1], feature => feature.Split(':', 2));

            IServerLicensing server = ServerLicensingFactory.CreateInstance();
            server.ProductName = productName;
            server.ProductVersion = version;
            foreach (string[] feature in features)
            {
                // A rejected feature is reported and skipped, and the rest are still requested.
                if (!server.AddFeatureLicenseRequestInfo(feature[0], feature.Length > 1 ? feature[1] : null))
                {
                    Console.WriteLine($"Request {string.Join(':', feature)}: rejected, error {server.GetLicenseAcquisitionError()}");
                }
            }

            bool acquired = server.AcquireLicense(out List<LicAcquisitionFeatureStatus> statuses);
            Console.WriteLine($"AcquireLicense: {acquired}, error {server.GetLicenseAcquisitionError()}");
            // A null status list is replaced by an empty one so the loop still runs.
            foreach (LicAcquisitionFeatureStatus status in statuses ?? new List<LicAcquisitionFeatureStatus>())
            {
                Console.WriteLine($"  {status.FeatureName}: {(status.Status ? "granted" : "refused")}");
            }

            bool counted = server.GetFeatureCount(out List<LicAcquisitionFeatureAvaliableStatus> counts);
            Console.WriteLine($"GetFeatureCount: {counted}, error {server.GetLicenseAcquisitionError()}");
            foreach (LicAcquisitionFeatureAvaliableStatus count in counts ?? new List<LicAcquisitionFeatureAvaliableStatus>())
            {
                Console.WriteLine($"  {count.FeatureName}: {count.Count} available");
            }

            foreach (string[] feature in features)
            {
                // Release info is registered apart from request info, so each feature is added
                // again before ReleaseLicense.
                server.AddFeatureLicenseReleaseInfo(feature[0], feature.Length > 1 ? feature[1] : null);
            }

            bool released = server.ReleaseLicense();
            Console.WriteLine($"ReleaseLicense: {released}, error {server.GetLicenseAcquisitionError()}");

            IClientLicensing client = ClientLicensingFactory.CreateInstance();
            client.GetDeviceIdentity(out string deviceId);
            Console.WriteLine($"Device identity: {deviceId}");
            // The && skips AcquireLicense when the request is rejected, so the printed error is
            // then the rejection's.
            bool connected = client.AddLicenseRequestInfo(productName, version, connectionType, deviceId)
                && client.AcquireLicense();
            Console.WriteLine($"Client AcquireLicense ({connectionType}): {connected}, error {client.GetLicenseAcquisitionError()}");

            ILicenseServerInfo serverInfo = LicenseServerInfoFactory.CreateInstance();
            LicenseServeStatus serverStatus = serverInfo.FetchLicenseServerStatus();
            // The null-conditional reads print blanks if no status object comes back.
            Console.WriteLine($"License server: primary {serverStatus?.PrimaryLsStatus}, backup {serverStatus?.BackupLsStatus}, error {serverInfo.GetLicenseServerInfoError()}");
            // Refusals still return 0, and only a short argument list returns 1.
            return 0;
        }
    }
}
