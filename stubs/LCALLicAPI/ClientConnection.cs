// Stand-in for the licensing assembly's client-side types. The licence server it would talk to
// can't be had here, so it always refuses: it grants no connection to any device, and so holds
// nothing.
using System.Collections;

namespace LicAPI.LicAPI
{
    /// <summary>
    /// The client connection types a request can name.
    /// </summary>
    public enum ConnectionType
    {
        rconnect,
        rwconnect
    }

    /// <summary>
    /// A client connection request for a device.
    /// </summary>
    public class ClientInputParameters
    {
        public ConnectionType ConnectionType { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string DeviceIdType { get; set; }

        public string DeviceId { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// Client connection licences for a device; every request is refused.
    /// </summary>
    public class ClientConnection
    {
        public bool AcquireLicense(ClientInputParameters input, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return false;
        }

        public bool AcquireAndReserveLicense(ClientInputParameters input, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return false;
        }

        public bool ReleaseLicense(ClientInputParameters input, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return false;
        }

        public bool ReleaseAllLicenses(string deviceIdType, string deviceId, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return true;
        }

        /// <summary>
        /// Gives the report of what was released: nothing is ever held, so it is empty.
        /// </summary>
        public string ReleaseAllNodeLicenses(object deviceIdType, object deviceId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Nothing is ever checked out, for any device.
        /// </summary>
        public bool IsCheckOutLicenseExists(object deviceId)
        {
            return false;
        }

        public Hashtable GetLicenseStatus(ClientInputParameters input, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return null;
        }

        public Hashtable GetLicenseExpiryDetails(ClientInputParameters input, out int errorCode)
        {
            errorCode = ProductLicense.NOLICENSES;
            return null;
        }
    }
}
