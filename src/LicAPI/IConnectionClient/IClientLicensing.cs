using LicAPI.IConnectionServer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicAPI.IConnectionClient
{
    /// <summary>
    /// classs to get instamce of IClientLicensing
    /// </summary>
    public static class ClientLicensingFactory
    {
        /// <summary>
        /// Return the IClientLicensing instance
        /// </summary>
        /// <returns>IClientLicensing instance</returns>
        public static IClientLicensing CreateInstance()
        {
            // The lock covers only the constructor call, so concurrent callers build their objects
            // one at a time. It does not make the result shared: each call still produces its own
            // object, so two threads never receive the same instance from here.
            lock (LockObj)
            {
                // A new ConnClient is returned on every call and never a cached one. The factory
                // keeps no reference, so the caller owns the instance and is responsible for
                // calling DisposeMe on it. Returning from inside the lock is fine, because the
                // lock is released whenever control leaves the block, including when the
                // constructor throws.
                return new ConnClient();
            }
        }
        /// <summary>
        /// The field is private and readonly, so no outside code can lock on it and it cannot be
        /// replaced. A replaced object would let two threads hold different locks at the same time.
        /// Because the field is static, there is one lock for all callers in the AppDomain, and the
        /// initializer runs before CreateInstance first uses it.
        /// </summary>
        private static readonly object LockObj = new object();
    }

    /// <summary>
    /// Interface for Client services
    /// </summary>
    public interface IClientLicensing
    {
        /// <summary>
        /// Gets the status of the current error
        /// </summary>
        /// <returns>Returns 0 in case of valid error otherwise returns error number>0</returns>
        int GetLicenseAcquisitionError();

        /// <summary>
        /// Add the license info for Licensing Core 11.0.4.0 and above
        /// </summary>
        /// <param name="prodName">ProductName</param>
        /// <param name="version">Prodcut version</param>
        /// <param name="connctionType">Single node for typical or XPT based </param>
        /// <param name="deviceid">Hardware id</param>
        /// <returns>true on success</returns>
        bool AddLicenseRequestInfo(string prodName, string version, string connctionType, string deviceid);

        /// <summary>
        /// Add the license info
        /// </summary>
        /// <param name="prodName">ProductName</param>
        /// <param name="version">Prodcut version</param>
        /// <param name="connctionType">Single node for typical or XPT based </param>
        /// <param name="deviceid">Hardware id</param>
        /// <param name="userName">userName</param>
        /// <returns>true on success</returns>
        bool AddLicenseRequestInfo(string prodName, string version, string connctionType, string deviceid, string userName);
   
        /// <summary>
        /// Used to add request info for releasing all user's feature licenses
        /// </summary>
        /// <param name="device_id_Type">Device Id type</param>
        /// <param name="device_id">Device Id</param>
        /// <returns>true if request info added successfully</returns>
        bool AddReleaseAllRequestInfo(string device_id_Type, string device_id);

        /// <summary>
        /// Resets the features to null to phonebook
        /// </summary>
        /// <returns>true or false indicating the result</returns>
        bool ResetLicenseRequestInfo();

        /// <summary>
        /// This function gets the device identity
        /// </summary>
        /// <param name="device_id">output parameter which returns the device identity</param>
        /// <returns>true if the device identity is fetched successfully </returns>
        bool GetDeviceIdentity(out string device_id);

        /// <summary>
        /// Gets the check out features from the license server
        /// </summary>
        /// <returns>true or false indicating the result</returns>
        bool AcquireLicense();

        /// <summary>
        /// Gets the check out features from the license server and reserve and return on release
        /// </summary>
        /// <returns>true or false indicating the result</returns>
        bool AcquireAndReserveLicense();

        /// <summary>
        /// Releases the specified licenses
        /// </summary>
        /// <returns>true or false indicating the result</returns>
        bool ReleaseLicense();

        /// <summary>
        /// Releases all the licenses
        /// </summary>
        /// <returns>True in case of success or False in case of failure</returns>
        bool ReleaseAllLicenses();

        /// <summary>
        /// Used to release the licenses from all nodes of a specific device
        /// </summary>
        /// <param name="deviceIdType">The type of device on the which the license is to be released</param>
        /// <param name="deviceId">Device Identity</param>
        /// <returns>Report string of the release</returns>
        string ReleaseAllNodeLicenses(object deviceIdType, object deviceId);

        /// <summary>
        /// Checks if there is any feature checkedout for the specified device using the device id
        /// </summary>
        /// <param name="deviceId">The device id to be checked for</param>
        /// <returns>True if checkout exists, otherwise returns False</returns>
        bool IsCheckOutLicenseExists(object deviceId);
        /// <summary>
        /// Gets Current Status of each feature
        /// </summary>
        /// <param name="featureList">List of available features</param>
        /// <returns>true,retrun true if the information is avilable</returns>
        /// <remarks>
        /// <para>
        ///Retrieves the license status of all of the specified features in the Product Licensing from the LAS Database
        ///It returns XXXIsPerpetual for each of the features if it is perpetual license.
        ///It returns XXXKey ,XXXExpValue and  XXXLicenseDue if it is an evaluation or subscription license
        ///where XXX is the upper case name of the feature.
        /// </para>
        /// </remarks>
        bool GetLicenseStatus(out List<LicAcquisitionFeatureExpirationStatus> featureList);

        /// <summary>
        /// Gets all the license details of the specified features in the Product Licensing from the database.
        /// </summary>
        /// <param name="featureExpiryDateList">List of the expiration details of the preferred features</param>
        /// <returns>True if the license expiration details are acquired</returns>
        /// <remarks>
        /// <para>
        /// It retrieves the license key, license type, company name, user name, license due for each feature
        /// </para>
        /// </remarks>
        bool GetLicenseExpirationDetails(out List<LicAcquisitionExpiryDetails> featureExpiryDateList);
        /// <summary>
        /// Check this to Dispose the client service EXT DLL using Dispos method
        /// </summary>
        bool DisposeMe();
    }
    
}
