namespace LicAPIConnection
{
    /// <summary>
    /// Interface enum The status is OK or XSLIS is unreachable due to various reason
    /// </summary>
    /// <remarks>
    /// <para>
    /// Available = OK, it is availale to communicate
    /// NotAvailable = XSLIS is unreachable, reason but not limited to if Live cycle module is not installed
    /// or for some or othe reason XSLIS is not avaialble. 
    /// </para>
    /// </remarks>
    public enum LicenseServerAvailabilityStatus
    {
        /// <summary>
        /// Available is fixed at 0, so it is also the default value of the enum. An unassigned
        /// status therefore reads as Available.
        /// </summary>
        Available=0,
        NotAvailable,
        /// <summary>
        /// NotAvailable and NotConfigured follow as 1 and 2. Inserting a member before them shifts
        /// their numbers.
        /// </summary>
        NotConfigured
    }

    /// <summary>
    /// Interface for LicenseServerInfo
    /// </summary>
    public interface ILicenseServerInfo
    {
        /// <summary>
        /// Fethches license server status
        /// </summary>
        LicenseServeStatus FetchLicenseServerStatus();

        /// <summary>
        /// Use to get error code for the calls made to get server status
        /// </summary>
        /// <remarks>
        /// <returns>0 if there were no error in the latest call made for the server status retrieval.</returns>
        /// "0 => No Error -OR- Error Code",
        /// "1 => Incorrect Parameters in Info Call.",
        /// "2 => Timed Out During Info Call.", 
        /// "3 => General Info Call Error.",
        /// "5 => Could not get service port"
        /// </remarks>
        int GetLicenseServerInfoError();
    } 
}
