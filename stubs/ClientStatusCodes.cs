// Stand-in for the outside utility library's client status codes and connection types: only the
// members ConnClient uses. Codes that mean what a literal code in ConnServer means share its number.
namespace ArchestrA.Utility
{
    /// <summary>
    /// Error codes reported by the client licensing calls. They are int constants, not enum
    /// members, so that DeviceIDPlatformInfoDefault formats as its number.
    /// </summary>
    public static class ClientStatusCodes
    {
        public const int NoProductLicense = 101;
        public const int LicenseAcquisitionFailed = 105;
        public const int ResetLicenseFailed = 106;
        public const int LicenseReleaseFailed = 107;
        public const int LicAPILoadFailed = 111;
        public const int InvalidProductName = 112;
        public const int NetworkAdapterNotUp = 120;
        public const int InvalidConnection = 121;
        public const int ClientInputParameters = 122;
        public const int GetLicenseStatusFailed = 130;
        public const int InvalidversioNumber = 133;

        /// <summary>
        /// Platform suffix given to a device id that does not already carry one.
        /// </summary>
        public const int DeviceIDPlatformInfoDefault = 2;
    }

    /// <summary>
    /// The client connection types a product can request by name.
    /// </summary>
    public enum ConnectionType
    {
        rconnect,
        rwconnect
    }
}
