using System;
using System.Collections.Generic;
using System.Linq;

namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// The members have no explicit values, so they number in declaration order: Invalid is 0,
    /// No_Licenses 1, No_PropList 2, In_Progress 3 and List_Available 4. Inserting or reordering a
    /// member changes the integer of every member after it. That breaks any caller that stores,
    /// logs or compares the number instead of the name. Invalid is first, so it is also
    /// default(LicensePropertyStatusType). A status field that was never assigned therefore reads
    /// as Invalid rather than as List_Available, which keeps an unset result from looking like
    /// success. Keep a non-success member at 0 for that reason. GetSELicensePropertyList returns
    /// this type. With runAsync set to true, callers repeat the call while the result is
    /// In_Progress, so that member has to stay distinct from every terminal state. Renaming members
    /// also breaks callers that match on the names themselves.
    /// </summary>
    public enum LicensePropertyStatusType
    {
        /// <summary>
        /// It is invalid to aquire feature.Aquire feature must be called once.
        /// </summary>
        Invalid,

        /// <summary>
        /// There should be atleaset one licne to avail the features.
        /// </summary>
        No_Licenses,

        /// <summary>
        /// No Property list exists.
        /// </summary>
        No_PropList,

        /// <summary>
        /// Operation is in progress.
        /// </summary>
        In_Progress,

        /// <summary>
        /// Property List is aquired successfully.
        /// </summary>
        List_Available
    }
    /// <summary>
    /// Interface which wraps the EXT DLL to use license for Server and Console
    /// </summary>
    public interface IServerLicensing
    {
        /// <summary>
        /// Sets or Gets the Product Name
        /// </summary>
        string ProductName { get; set; }

        /// <summary>
        /// Sets or Gets the Product Version
        /// </summary>
        string ProductVersion { get; set; }

        /// <summary>
        /// Gets the current error status for license
        /// </summary>
        /// <returns>Returns 0 on success</returns>
        int GetLicenseAcquisitionError();

        /// <summary>
        /// Add Feature Name and Count into phone book and request for that feature for license
        /// </summary>
        /// <remarks>This overload allows user to specify the feature version</remarks>
        /// <param name="featureName">Feature Name</param>
        /// <param name="featureCount">Feature Count</param>
        /// <param name="featureVersion">Feature Version</param>
        bool AddFeatureLicenseRequestInfo(string featureName, string featureCount, string featureVersion);

        /// <summary>
        /// Add Feature Name and Count into phone book and request for that feature for license
        /// </summary>
        /// <param name="featureName">Feature Name</param>
        /// <param name="featureCount">Feature Count</param>
        bool AddFeatureLicenseRequestInfo(string featureName, string featureCount);

        /// <summary>
        /// Add Feature Name and Count into phone book and request to release that feature for license
        /// </summary>
        /// <remarks>This overload allows user to specify the feature version</remarks>
        /// <param name="featureName">Feature Name</param>
        /// <param name="featureCount">Feature Count</param>
        /// <param name="featureVersion">Feature Version</param>
        bool AddFeatureLicenseReleaseInfo(string featureName, string featureCount, string featureVersion);
       
        /// <summary>
        /// Add Feature Name and Count into phone book and request to release that feature for license
        /// </summary>
        /// <param name="featureName">Feature Name</param>
        /// <param name="featureCount">Feature Count</param>
        bool AddFeatureLicenseReleaseInfo(string featureName, string featureCount);

        /// <summary>
        /// reset the license Request information
        /// </summary>
        /// <returns>On sccess true</returns>
        bool ResetLicenseRequestInfo();

        /// <summary>
        /// Releases the feature specified the phonebook (use AddFeatureInfoForRelease)
        /// </summary>
        /// <returns>On sccess true</returns>
        bool ReleaseLicense();

        /// <summary>
        /// Releases all license, which is eqaul to feature_permanent.count
        /// </summary>
        /// <returns>On sccess true</returns>
        bool ReleaseLicenseAll();

        /// <summary>
        /// Release all the other node licences except the current one which is for GetLicense.
        /// Only this function to have long return report string indicating each feature/license containing following...
        ///A) Lease Done - <feature id>:<# licenses released>
        ///B) Lease Not Done - <feature id>:<error code>
        ///</summary>
        /// <returns>string containg release feature details</returns>
        string ReleaseAllNodeLicenses();

        /// <summary>
        /// Acquires the feature specified in the phone book
        /// Output featureList yeilds string in following format eg: Example: "THISFEATURE:1:5,THATFEATURE:2:0,THINGFEATURE:3:3"
        /// </summary>
        /// <param name="featureList">List of availble features</param>
        /// <returns>On sccess true</returns>
        bool AcquireLicense(out List<LicAcquisitionFeatureStatus> featureList);

        /// <summary>
        /// Acquires the feature specified in the phone book
        /// Output featureList yeilds string in following format eg: Example: "THISFEATURE:1:5,THATFEATURE:2:0,THINGFEATURE:3:3"
        /// </summary>
        /// <param name="featureList">List of availble features</param>
        /// <param name="alternateLicenseId">If feature is not availble use second preference to aquire feature license</param>
        /// <returns>On sccess true</returns>
        bool AcquireLicense(out List<LicAcquisitionFeatureStatus> featureList, string alternateLicenseId);

        /// <summary>
        /// BLL Interface for GetLicenseCount.
        /// Returns the Total available license for product
        /// <param name="featureList">List of avaliableStatus feature list</param>
        bool GetFeatureCount(out List<LicAcquisitionFeatureAvaliableStatus> featureList);

        /// <summary>
        /// Gets all the license details of the specified features in the Product Licensing from the database.
        /// </summary>
        /// <param name="licenseExpiryDateList">List of the expiration details of the preferred features</param>
        /// <returns>True if the license expiration details are acquired</returns>
        /// <remarks>
        /// <para>
        /// It retrieves the license key, license type, company name, user name, license due for each feature
        /// </para>
        /// </remarks>
        bool GetLicenseExpirationDetails(out List<LicAcquisitionExpiryDetails> licenseExpiryDateList);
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
        /// Used to get the status for the Printing API  trying to fetch the license property from license server
        /// </summary>
        /// <param name="licensePropertyList">List of key value pair for license properties</param>
        /// <param name="runAsync">Run the operation asynchronously</param>
        /// <returns><c>LicensePropertyStatusType</c>Returns the value for the status of license property </returns>
        /// <remarks>
        /// <para>
        /// Since this call involves communicating with the License Server to transfer the properties, it could block longer. So, an option is provided to run this asynchronously.
        /// Use runAsync = false or avoid to specify runAsync parameter if no Multi Threading is aspected.
        /// Use runAsync = true to execute this asynchronously if Multi Threading is aspected.
        /// In this case, the API will return LicensePropertyStatus.InvalidStatusType immediately; In this case, the call needs to be needs to be repeately call until it is not LicensePropertyStatusType.InProgressStatusType, 
        /// Since we agree with referesh=1 (no cache), the call should be made to the server. Referesh means reset cache; cache refresh... not make a fresh license call to the server. For a value of referesh=0, we use internal caches value.
        /// FOr a values refresh=1, we call license server API per request from the client module
        /// the request is from application/client module (like transport). Once license is aquired all the subsequent property requests from any application will be no licensed call to license server. Application server will answer all license requests until either session is ended or for 
        /// max timeout whichever which is shorter.
        /// Clients get aquired license cached at application server. Within the 2 minutes, the client request fales.
        /// We can wait and check if its available >> UI wait 
        /// </para>
        /// </remarks>
        LicensePropertyStatusType GetSELicensePropertyList(out System.Collections.Hashtable licensePropertyList, bool runAsync = false);

        /// <summary>
        /// Check this to Dispose the EXT DLL using Dispos method
        /// </summary>
        bool DisposeMe();
    }
}
