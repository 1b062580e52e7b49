using System;
using System.Reflection;
using ArchestrA.Diagnostics;
using LicAPI.LicAPIConnection;
using LicAPI.LicAPILoader;

namespace LicAPIConnection
{
    /// <summary>
    /// This class implements the functions related to License server info
    /// </summary>
    public class ConnLicenseServerInfo : ILicenseServerInfo
    {
        #region Constants

        /// <summary>
        /// Full name of the type looked up in the separately loaded licensing assembly; it must
        /// match that assembly exactly or the lookup yields no instance.
        /// </summary>
        const string Typename = "LicAPI.LicAPI.LicenseServerInfo";

        #endregion Constants

        /// <summary>
        /// Error code of the last call
        /// </summary>
        private int errCode;

        /// <summary>
        /// Queries License Administrator for the status of configured primary and backup license servers 
        /// from the current node on which this API call is made.
        /// </summary>
        /// <returns>returns primary and backup server status.It returns null on any internal exception</returns>
        public LicenseServeStatus FetchLicenseServerStatus()
        {
            // Reset on every call so GetLicenseServerInfoError reports only the outcome of the
            // most recent query.
            errCode = 0;
            try
            {
                // A missing assembly stops here with 301 and the same status as a missing type.
                if (LicAPILoader.LCALLicAPIAssembly == null)
                { errCode = 301; return new LicenseServeStatus { PrimaryLsStatus = LicenseServerAvailabilityStatus.NotAvailable, BackupLsStatus = LicenseServerAvailabilityStatus.NotConfigured }; }
                Type productLicenseType = null;
                MethodInfo methodInfo = null;
                object productLicenseObject = null;
                LicAPIConnectionUtility.GetLICAPIMethods(out productLicenseType,
                    out methodInfo, out productLicenseObject, LicAPILoader.LCALLicAPIAssembly,
                    Typename, "FetchLicenseServerStatus");

                // A missing type or instance lands here with primary NotAvailable and backup
                // NotConfigured.
                if (productLicenseObject == null)
                { errCode = 111; return new LicenseServeStatus { PrimaryLsStatus = LicenseServerAvailabilityStatus.NotAvailable, BackupLsStatus = LicenseServerAvailabilityStatus.NotConfigured }; }

                // A result that is not a LicenseServeStatus becomes null through the "as" cast
                // rather than throwing.
                return methodInfo.Invoke(productLicenseObject, null) as LicenseServeStatus;
            }
            catch (Exception e)
            {
                Logger.LogTrace("ConnLicenseServerInfo::FetchLicenseServerStatus() " + e.Message + e.StackTrace);
                // Any exception, including one thrown inside the invoked method, ends with both
                // servers reported as NotAvailable.
                errCode = 105;
            }
            //Return not available status object
            return new LicenseServeStatus { PrimaryLsStatus = LicenseServerAvailabilityStatus.NotAvailable, BackupLsStatus = LicenseServerAvailabilityStatus.NotAvailable };
        }

        /// <summary>
        /// Gets the License Service error message
        /// </summary>
        /// <returns> error message</returns>
        public int GetLicenseServerInfoError() => errCode;
    }
}
