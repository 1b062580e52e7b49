/*
 * Acquires, queries and releases licenses by calling the LicAPI.LicAPI.ProductLicense type in the
 * assembly held by LicAPILoader.LicAPILoader.LCALLicAPIAssembly, reaching it only through
 * reflection. Callers set ProductName and ProductVersion, queue features with the Add methods,
 * then call an acquire, count or release method, which rebuilds the product parameter object,
 * invokes the named method and reads its trailing out argument back as the error code. After
 * acquire and release calls, the four acquired-feature state objects and the device id are copied
 * off the reflected instance, and later status, expiry and release calls depend on them. Public
 * methods report failure through their return value and errorCode rather than by throwing.
 */
using ArchestrA.Diagnostics;
using LicAPI.LicAPIConnection;
using LicAPIConnection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// Class represents a generic implementation of IServer Licensing interface.
    /// </summary>     
    public class ConnServer : IServerLicensing
    {
        #region Private Members

        /// <summary>
        /// The name of the class that is implemented by Assembly being loaded by the
        /// licapi loader class.
        /// </summary>
        private const string TYPENAME = "LicAPI.LicAPI.ProductLicense";

        /// <summary>
        /// License expiry information count for the collection.
        /// </summary>
        private const int LICENSEEXPIRYINFOCOUNT = 2;

        /// <summary>
        /// Property to hold the value of AcquiredFeatures state object which needs to be
        /// passed as an input params to license release function.
        /// </summary>
        private object acquiredFeatureFromTrialList;

        /// <summary>
        /// Property to hold the value of AcquiredFeatures state object which needs to be
        /// passed as an input params to license release function.
        /// </summary>
        private object acquiredFeatureList;

        /// <summary>
        /// Gets or sets local acquired feature list
        /// </summary>
        private object acquiredFeatureFromLocalList;

        /// <summary>
        /// Gets or sets the acquired features from checkout list.
        /// </summary>
        private object acquiredFeatureFromCheckoutList;

        /// <summary>
        /// The feature properties.
        /// </summary>
        private Dictionary<string, string> featureProperties;

        /// <summary>
        /// The feature collection.
        /// </summary>
        private List<object> featureCollection;

        /// <summary>
        /// The PI input params.
        /// </summary>
        private object prodInputParams;

        /// <summary>
        /// The feature release collection.
        /// </summary>
        private List<object> featureReleaseCollection;

        /// <summary>
        /// The error code.
        /// </summary>
        private int errorCode;

        /// <summary>
        /// Boolean value to check whether the Acquire License Already In Progress or not.
        /// </summary>
        private bool isAcquireInProgress;

        /// <summary>
        /// The device id the licenses were acquired for.
        /// </summary>
        private object acquiredDeviceId;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnServer"/> class.
        /// </summary>
        public ConnServer()
        {
            // The queues start empty rather than null, so the Add methods can append without
            // checks and the acquire and release calls can treat an empty queue as "nothing
            // requested" (code 103).
            this.featureProperties = new Dictionary<string, string>();
            this.featureCollection = new List<object>();
            this.featureReleaseCollection = new List<object>();
            // Starting false lets GetSELicensePropertyList go on to query the assembly. Only the
            // two AcquireLicense overloads ever set it true.
            this.isAcquireInProgress = false;
        }

        /// <summary>
        /// Create an instance of the class that is going to implement the interface. This
        /// instance creation method is used directly by the API on the client side to
        /// instantiate the concrete Server API implementation on the client side.
        /// </summary>
        /// <returns>An implementable interface.</returns>
        public static ConnServer CreateImplementClassInstance()
        {
            // Each call gives a separate instance with its own queues, acquired states and error
            // code. The loaded assembly is read from a static on LicAPILoader, so all instances
            // share it.
            return new ConnServer();
        }

        #region Getter/Setters

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Property for Gets/Sets the license properties
        /// </summary>
        public Hashtable SELicensePropertyList { get; private set; }

        /// <summary>
        /// Gets or sets the product version
        /// </summary>
        public string ProductVersion { get; set; }

        #endregion

        #region IProductLicenseInfo Members

        /// <summary>
        /// Method returns the license property list.
        /// </summary>
        /// <param name="licensePropertyList">License properties list out parameter</param>
        /// <returns><see cref="LicensePropertyStatusType"/>Status whether license found or
        /// not.</returns>
        public LicensePropertyStatusType GetSELicensePropertyList(
            out Hashtable licensePropertyList, bool isAsyncCall)
        {
            // Cleared first so that every early return, including the In_Progress and Invalid
            // paths, leaves the caller with null rather than an unassigned list.
            licensePropertyList = null;
            try
            {
                // While an AcquireLicense call on this instance sits between setting the flag and
                // clearing it around its Invoke, property lookups are turned away as In_Progress
                // without touching the assembly.
                if (this.isAcquireInProgress)
                {
                    return LicensePropertyStatusType.In_Progress;
                }

                // Code 301 marks a missing loaded assembly. Unlike most public methods, this one
                // does not reset errorCode to 0 on entry, so earlier codes persist until
                // overwritten.
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return LicensePropertyStatusType.Invalid;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                // The helper fills in the reflected type, the MethodInfo for
                // GetLicensePropertyList and an instance to call it on. The same pattern, with a
                // different method name, is used by every call into the assembly below.
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "GetLicensePropertyList");

                // Code 111 means no instance of the ProductLicense type was obtained, so the
                // method cannot be invoked.
                if (objConnection == null)
                {
                    this.errorCode = 111;
                    licensePropertyList = null;
                    return LicensePropertyStatusType.Invalid;
                }

                // The single slot stands for the method's out error code. MethodInfo.Invoke writes
                // out-argument values back into this array, which is why the code is read from
                // parameters[0] after the call.
                object[] parameters = new object[] { null };
                Hashtable getLicensePropertyListRequestResults = (Hashtable)methodInfo.Invoke(
                    objConnection, parameters);
                // Convert.ToInt32 of a null object yields 0, so if the method leaves the slot null
                // the error code reads as 0.
                this.errorCode = Convert.ToInt32(
                    parameters[0], CultureInfo.InvariantCulture);

                // A non-null table takes precedence over any error code. With a null table, code
                // 101 maps to No_Licenses and every other code, including 0, maps to No_PropList.
                if (getLicensePropertyListRequestResults != null)
                {
                    licensePropertyList = getLicensePropertyListRequestResults;
                    return LicensePropertyStatusType.List_Available;
                }
                else if (this.errorCode == 101)
                {
                    return LicensePropertyStatusType.No_Licenses;
                }
                else
                {
                    return LicensePropertyStatusType.No_PropList;
                }
            }
            catch (Exception ex)
            {
                // Any reflection or cast failure ends here. The status is Invalid, but errorCode
                // keeps whatever value it had last, because it is not set in this handler.
                Logger.LogTrace(
                    "ConnServer::GetLicensePropertyList() " + ex.Message + ex.StackTrace);
                licensePropertyList = null;
                return LicensePropertyStatusType.Invalid;
            }
        }

        /// <summary>
        /// Method adds the feature license request information
        /// </summary>
        /// <param name="featureName">Name of the feature to be licensed</param>
        /// <param name="featureCount">The feature count to be licensed</param>
        /// <returns>Returns true if the license request information added successfully
        /// <see cref="string"/> 
        /// </returns>
        public bool AddFeatureLicenseRequestInfo(string featureName, string featureCount)
        {
            // The name is checked before the count, so a call with both missing reports 113, not
            // 115.
            if (string.IsNullOrEmpty(featureName))
            {
                this.errorCode = 113;
                return false;
            }

            // The count must be present and parse to a non-negative integer. For example, "5" and
            // "0" pass, while "-1", "abc" and "" all fail with 115.
            if (string.IsNullOrEmpty(featureCount) || IsInValidFeatureCount(featureCount))
            {
                this.errorCode = 115;
                return false;
            }

            try
            {
                // The keys must match property names on the Feature type exactly, because
                // InitlizeObjWithReadValues looks up a property for each key and sets it from the
                // value.
                Dictionary<string, string> feature = new Dictionary<string, string>();
                feature.Add("FeatureName", featureName);
                feature.Add("FeatureCount", featureCount);
                // Requests pile up in featureCollection for GetFeatureCount and AcquireLicense
                // until ResetLicenseRequestInfo clears them. Adding the same feature twice queues
                // two entries.
                this.featureCollection.Add(
                    InitlizeObjWithReadValues(
                        LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                        "LicAPI.LicAPI.Feature",
                        feature));
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AddFeatureLicenseRequestInfo() " + ex.Message + ex.StackTrace);
                // A null loaded assembly, an unknown type or a missing property all throw inside
                // InitlizeObjWithReadValues and end here as code 102. Nothing is added to the
                // queue in that case.
                this.errorCode = 102;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method adds the feature license request information
        /// </summary>
        /// <param name="featureName">Name of the feature to be licensed</param>
        /// <param name="featureCount">The feature count to be licensed</param>
        /// <param name="featureVersion">The version.</param>
        /// <returns>Returns true if the license request information added successfully
        /// <see cref="string"/>
        /// </returns>
        public bool AddFeatureLicenseRequestInfo(
            string featureName, string featureCount, string featureVersion)
        {
            // Same checks as the two-argument overload. featureVersion itself is not validated and
            // is passed through as given.
            if (string.IsNullOrEmpty(featureName))
            {
                this.errorCode = 113;
                return false;
            }

            if (string.IsNullOrEmpty(featureCount) || IsInValidFeatureCount(featureCount))
            {
                this.errorCode = 115;
                return false;
            }

            try
            {
                Dictionary<string, string> feature = new Dictionary<string, string>();
                feature.Add("FeatureName", featureName);
                feature.Add("FeatureCount", featureCount);
                // Adding FeatureVersion means the Feature type must expose a property of that
                // name, otherwise the lookup fails and the request is rejected with 102.
                feature.Add("FeatureVersion", featureVersion);
                this.featureCollection.Add(
                    InitlizeObjWithReadValues(
                        LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                        "LicAPI.LicAPI.Feature",
                        feature));
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AddFeatureLicenseRequestInfo() " + ex.Message + ex.StackTrace);
                this.errorCode = 102;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method adds the feature license Release information
        /// </summary>
        /// <param name="featureName">Name of the feature to be released</param>
        /// <param name="featureCount">The feature count to be released</param>
        /// <returns><see cref="string"/>Error Code</returns>
        public bool AddFeatureLicenseReleaseInfo(string featureName, string featureCount)
        {
            // Mirrors the request overload, but the entry goes into the release queue and a
            // construction failure reports 108 instead of 102.
            if (string.IsNullOrEmpty(featureName))
            {
                this.errorCode = 113;
                return false;
            }

            if (string.IsNullOrEmpty(featureCount) || IsInValidFeatureCount(featureCount))
            {
                this.errorCode = 115;
                return false;
            }

            try
            {
                Dictionary<string, string> feature = new Dictionary<string, string>();
                feature.Add("FeatureName", featureName);
                feature.Add("FeatureCount", featureCount);

                // Entries here are what ReleaseLicense hands to the assembly.
                // UpdateReleaseFeaturesVersion may clear and rebuild this list with adjusted
                // versions before that happens.
                this.featureReleaseCollection.Add(
                    InitlizeObjWithReadValues(
                        LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                        "LicAPI.LicAPI.Feature",
                        feature));
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AddFeatureLicenseReleaseInfo(string,string) " +
                    ex.Message + ex.StackTrace);
                this.errorCode = 108;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method adds the feature license Release information
        /// </summary>
        /// <param name="featureName">Name of the feature to be released</param>
        /// <param name="featureCount">The feature count to be released</param>
        /// <param name="featureVersion">The version.</param>
        /// <returns><see cref="string"/>Error Code</returns>
        public bool AddFeatureLicenseReleaseInfo(
            string featureName, string featureCount, string featureVersion)
        {
            // Same validation order and codes as the two-argument release overload: 113 for a
            // missing name, then 115 for a bad count.
            if (string.IsNullOrEmpty(featureName))
            {
                this.errorCode = 113;
                return false;
            }

            if (string.IsNullOrEmpty(featureCount) || IsInValidFeatureCount(featureCount))
            {
                this.errorCode = 115;
                return false;
            }

            try
            {
                Dictionary<string, string> feature = new Dictionary<string, string>();
                feature.Add("FeatureName", featureName);
                feature.Add("FeatureCount", featureCount);
                // The version given here is only a starting point. At release time it can be
                // replaced by the version recorded for the matching acquired feature.
                feature.Add("FeatureVersion", featureVersion);

                this.featureReleaseCollection.Add(
                    InitlizeObjWithReadValues(
                        LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                        "LicAPI.LicAPI.Feature",
                        feature));
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AddFeatureLicenseReleaseInfo(string,string,string) " +
                    ex.Message + ex.StackTrace);
                // Code 108 tells a release-queue construction failure apart from the 102 reported
                // for the request queue.
                this.errorCode = 108;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method gets the feature license status.
        /// </summary>
        /// <param name="featureList">feature Status</param>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool GetFeatureCount(
            out List<LicAcquisitionFeatureAvaliableStatus> featureList)
        {
            // Reset at entry so that a code left by an earlier call does not appear as this call's
            // result.
            this.errorCode = 0;
            try
            {
                // The product parameter object is rebuilt from the current ProductName and
                // ProductVersion on every call. When that fails, errorCode already holds 112, 133
                // or 102 from AddProductLicenseInfo.
                if (!AddProductLicenseInfo(this.ProductName, this.ProductVersion))
                {
                    featureList = null;
                    return false;
                }
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    featureList = null;
                    return false;
                }

                // Code 103 means there is nothing to ask about: either no product parameters or no
                // queued feature requests.
                if (this.prodInputParams == null || this.featureCollection == null ||
                    !this.featureCollection.Any())
                {
                    this.errorCode = 103;
                    featureList = null;
                    return false;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "GetFeatureCount");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    featureList = null;
                    return false;
                }

                // Argument order is product parameters, queued features, then the out error code
                // at index 2, which is read back after Invoke.
                object[] parameters =
                    new object[] { this.prodInputParams, this.featureCollection, null };
                var getLicenseStatusRequestResults =
                    (Hashtable)methodInfo.Invoke(objConnection, parameters);

                this.errorCode = Convert.ToInt32(
                    parameters[2], CultureInfo.InvariantCulture);

                // The device id is taken from the instance only while none is cached. Once set, it
                // sticks until ReleaseLicense clears it, and the alternate-id AcquireLicense
                // overload then reuses it.
                if (this.acquiredDeviceId == null ||
                    string.IsNullOrEmpty(this.acquiredDeviceId.ToString()))
                {
                    PropertyInfo tmpDeviceIdState = objType.GetProperty("AcquiredDeviceIdState");
                    if (tmpDeviceIdState != null)
                    {
                        this.acquiredDeviceId = tmpDeviceIdState.GetValue(objConnection, null);
                    }
                }

                // A null table returns false, but errorCode keeps the code the assembly returned,
                // so callers should read GetLicenseAcquisitionError for the reason.
                if (getLicenseStatusRequestResults == null)
                {
                    featureList = null;
                    return false;
                }

                featureList = new List<LicAcquisitionFeatureAvaliableStatus>();
                // Each entry maps a feature name to a count. For example, a value of 3 becomes a
                // status with count 3L. A key that is not a string or a value Convert.ToInt64
                // cannot handle throws and ends as code 104.
                foreach (DictionaryEntry item in getLicenseStatusRequestResults)
                {
                    featureList.Add(
                        new LicAcquisitionFeatureAvaliableStatus(
                            (string)item.Key, Convert.ToInt64(item.Value)));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::GetFeatureCount() " + ex.Message + ex.StackTrace);
                featureList = null;
                this.errorCode = 104;
                return false;
            }
        }

        /// <summary>
        /// Method gets the feature license status.
        /// </summary>
        /// <param name="featureList">feature Status</param>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool GetLicenseStatus(
            out List<LicAcquisitionFeatureExpirationStatus> featureList)
        {
            // Product info is not rebuilt here. The call relies only on state left by an earlier
            // acquire.
            this.errorCode = 0;
            try
            {
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    featureList = null;
                    return false;
                }

                // Code 101 means none of the four acquired-state objects has been captured from
                // the instance. At least one must be non-null, whatever its contents.
                if (this.acquiredFeatureList == null &&
                    this.acquiredFeatureFromTrialList == null &&
                    this.acquiredFeatureFromLocalList == null &&
                    this.acquiredFeatureFromCheckoutList == null)
                {
                    this.errorCode = 101;
                    featureList = null;
                    return false;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "GetLicenseStatus");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    featureList = null;
                    return false;
                }

                // Only the out error code is passed. The assembly answers from its own acquired
                // state rather than from the queued requests.
                object[] parameters = new object[] { null };
                var getLicenseStatusRequestResults =
                    (Hashtable)methodInfo.Invoke(objConnection, parameters);

                this.errorCode = Convert.ToInt32(
                    parameters[0], CultureInfo.InvariantCulture);

                // A null table is reported as 130, replacing whatever code the assembly returned
                // in parameters[0].
                if (getLicenseStatusRequestResults == null)
                {
                    featureList = null;
                    this.errorCode = 130;
                    return false;
                }

                featureList = new List<LicAcquisitionFeatureExpirationStatus>();
                // Keys and values are cast straight to string. A non-string entry throws
                // InvalidCastException and ends as code 130.
                foreach (DictionaryEntry item in getLicenseStatusRequestResults)
                {
                    featureList.Add(
                        new LicAcquisitionFeatureExpirationStatus(
                            (string)item.Key, (string)item.Value));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::GetLicenseStatus() " + ex.Message + ex.StackTrace);
                featureList = null;
                this.errorCode = 130;
                return false;
            }
        }

        /// <summary>
        /// Method acquires the license.
        /// </summary>
        /// <param name="featureList">feature list</param>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool AcquireLicense(out List<LicAcquisitionFeatureStatus> featureList)
        {
            // featureList is cleared up front so that every early return hands back null.
            featureList = null;
            this.errorCode = 0;
            try
            {
                // Product parameters are rebuilt before any other check, so a missing ProductName
                // fails here with 112 before the assembly or queue is examined.
                if (!AddProductLicenseInfo(this.ProductName, this.ProductVersion))
                {
                    return false;
                }
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return false;
                }

                // Code 103 when no product parameters exist or no feature has been queued with
                // AddFeatureLicenseRequestInfo.
                if (this.prodInputParams == null || this.featureCollection == null ||
                    !this.featureCollection.Any())
                {
                    this.errorCode = 103;
                    return false;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "AcquireLicense");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return false;
                }

                // The argument layout matches GetFeatureCount: product, queued features and the
                // out error code at index 2.
                object[] parameters = new object[] { this.prodInputParams,
                    this.featureCollection, null };
                // The flag brackets only the Invoke and the error-code read, so
                // GetSELicensePropertyList answers In_Progress while the assembly is working on
                // the acquire.
                this.isAcquireInProgress = true;
                var acquireLicenseRequestResults = (Hashtable)methodInfo.Invoke(objConnection,
                    parameters);
                this.errorCode = Convert.ToInt32(parameters[2], CultureInfo.InvariantCulture);
                this.isAcquireInProgress = false;
                // Each state property is read only if the reflected type exposes it. A missing
                // property leaves the previous field value untouched. These opaque objects are
                // later handed back as the basis for status, expiry and release calls.
                PropertyInfo tmpFeatureList = objType.GetProperty("AcquiredFeaturesState");
                if (tmpFeatureList != null)
                {
                    this.acquiredFeatureList = tmpFeatureList.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromTrial = objType.GetProperty(
                    "AcquiredFeaturesFromTrialState");
                if (tmpFeatureListFromTrial != null)
                {
                    this.acquiredFeatureFromTrialList = tmpFeatureListFromTrial.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromLocal =
                    objType.GetProperty("AcquiredFeaturesFromLocalState");
                if (tmpFeatureListFromLocal != null)
                {
                    this.acquiredFeatureFromLocalList =
                        tmpFeatureListFromLocal.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromCheckout =
                    objType.GetProperty("AcquiredFeaturesFromCheckoutState");
                if (tmpFeatureListFromCheckout != null)
                {
                    this.acquiredFeatureFromCheckoutList =
                        tmpFeatureListFromCheckout.GetValue(objConnection, null);
                }

                // The device id is captured on the first successful lookup and then kept across
                // further acquires.
                if (this.acquiredDeviceId == null ||
                    string.IsNullOrEmpty(this.acquiredDeviceId.ToString()))
                {
                    PropertyInfo tmpDeviceIdState = objType.GetProperty("AcquiredDeviceIdState");
                    if (tmpDeviceIdState != null)
                    {
                        this.acquiredDeviceId = tmpDeviceIdState.GetValue(objConnection, null);
                    }
                }

                // The state fields have already been refreshed even when the result table is null,
                // so a failed acquire can still change what later status and release calls see.
                if (acquireLicenseRequestResults == null)
                {
                    return false;
                }

                featureList = new List<LicAcquisitionFeatureStatus>();
                // Each entry maps a feature name to whether it was acquired. A non-bool value
                // throws on the cast and is reported as code 105.
                foreach (DictionaryEntry item in acquireLicenseRequestResults)
                {
                    featureList.Add(
                        new LicAcquisitionFeatureStatus((string)item.Key, (bool)item.Value));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AcquireLicense(List<LicAcquisitionFeatureStatus>) " + ex.Message
                    + ex.StackTrace);
                // Code 105 is shared by both acquire overloads for any exception, including one
                // raised inside the invoked method.
                this.errorCode = 105;
                return false;
            }
        }

        /// <summary>
        /// Method acquires the license.
        /// </summary>
        /// <param name="featureList">feature list</param>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool AcquireLicense(
            out List<LicAcquisitionFeatureStatus> featureList, string alternateLicenseId)
        {
            featureList = null;
            this.errorCode = 0;
            try
            {
                if (!AddProductLicenseInfo(this.ProductName, this.ProductVersion))
                {
                    return false;
                }
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return false;
                }

                if (this.prodInputParams == null || this.featureCollection == null ||
                    !this.featureCollection.Any())
                {
                    this.errorCode = 103;
                    return false;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                // This overload calls AcquireLicenseByDeviceId, which takes the device id as an
                // extra argument before the out error code.
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "AcquireLicenseByDeviceId");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return false;
                }

                // The alternate id is used only when no device id is cached. For example, a cached
                // id wins over any alternate, while an empty cache with "ab12c" stores "AB12C".
                // With both empty, the cached null or empty value is passed as is.
                if (this.acquiredDeviceId == null ||
                    string.IsNullOrEmpty(this.acquiredDeviceId.ToString()))
                {
                    if (!string.IsNullOrEmpty(alternateLicenseId))
                    {
                        this.acquiredDeviceId = alternateLicenseId.ToUpper(
                            CultureInfo.InvariantCulture);
                    }
                }

                // The out error code moves to index 3 because the device id occupies index 2.
                object[] parameters = new object[] {
                    this.prodInputParams,
                    this.featureCollection,
                    this.acquiredDeviceId,
                    null };
                // Same in-progress bracketing as the other overload. Unlike that overload, this
                // one does not re-read AcquiredDeviceIdState afterwards, so the id passed in stays
                // cached.
                this.isAcquireInProgress = true;
                var acquireLicenseRequestResults =
                    (Hashtable)methodInfo.Invoke(objConnection, parameters);
                this.errorCode = Convert.ToInt32(parameters[3], CultureInfo.InvariantCulture);
                this.isAcquireInProgress = false;
                // State refresh matches the other acquire overload. Any state property missing on
                // the type leaves its field unchanged.
                PropertyInfo tmpFeatureList = objType.GetProperty("AcquiredFeaturesState");
                if (tmpFeatureList != null)
                {
                    this.acquiredFeatureList = tmpFeatureList.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromTrial = objType.GetProperty(
                    "AcquiredFeaturesFromTrialState");
                if (tmpFeatureListFromTrial != null)
                {
                    this.acquiredFeatureFromTrialList = tmpFeatureListFromTrial.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromLocal = objType.GetProperty(
                    "AcquiredFeaturesFromLocalState");
                if (tmpFeatureListFromLocal != null)
                {
                    this.acquiredFeatureFromLocalList =
                        tmpFeatureListFromLocal.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromCheckout =
                    objType.GetProperty("AcquiredFeaturesFromCheckoutState");
                if (tmpFeatureListFromCheckout != null)
                {
                    this.acquiredFeatureFromCheckoutList =
                        tmpFeatureListFromCheckout.GetValue(objConnection, null);
                }

                if (acquireLicenseRequestResults == null)
                {
                    return false;
                }

                // The per-feature results are converted the same way as in the other overload:
                // name to acquired flag.
                featureList = new List<LicAcquisitionFeatureStatus>();
                foreach (DictionaryEntry item in acquireLicenseRequestResults)
                {
                    featureList.Add(
                        new LicAcquisitionFeatureStatus((string)item.Key, (bool)item.Value));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AcquireLicense(List<LicAcquisitionFeatureStatus>,string) " +
                    ex.Message + ex.StackTrace);
                this.errorCode = 105;
                return false;
            }
        }

        /// <summary>
        /// Gets the license Expiration Details
        /// </summary>
        /// <param name="licenseExpiryDateList">out parameter contains 
        /// days to expire, Copouns license expired bool value.</param>
        /// <returns>Return true if get license expiration details passed; Otherwise false.
        /// </returns>
        public bool GetLicenseExpirationDetails(
            out List<LicAcquisitionExpiryDetails> licenseExpiryDateList)
        {
            // The out list stays null on every failure path and also when the assembly returns no
            // table.
            licenseExpiryDateList = null;
            this.errorCode = 0;
            try
            {
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return false;
                }

                // Acquired Feature list collections
                IList acquiredFeatureList = null;
                // A state object counts only if it is also an IList. An IEnumerable that is not an
                // IList becomes null through the as-cast and is treated as empty below.
                if (this.acquiredFeatureList is IEnumerable)
                {
                    acquiredFeatureList = this.acquiredFeatureList as IList;
                }

                // Trial Feature list collections
                IList acquiredFeatureFromTrialList = null;
                if (this.acquiredFeatureFromTrialList is IEnumerable)
                {
                    acquiredFeatureFromTrialList = this.acquiredFeatureFromTrialList as IList;
                }

                // Local Feature list collections
                IList acquiredFeatureFromLocalList = null;
                if (this.acquiredFeatureFromLocalList is IEnumerable)
                {
                    acquiredFeatureFromLocalList = this.acquiredFeatureFromLocalList as IList;
                }

                // Checkout Feature list collections
                IList acquiredFeatureFromCheckoutList = null;
                if (this.acquiredFeatureFromCheckoutList is IEnumerable)
                {
                    acquiredFeatureFromCheckoutList =
                        this.acquiredFeatureFromCheckoutList as IList;
                }

                // The nested checks reject the call with 101 only when all four lists are null or
                // empty. One non-empty list of any kind is enough to continue.
                if (acquiredFeatureList == null || acquiredFeatureList.Count == 0)
                {
                    if (acquiredFeatureFromTrialList == null ||
                        acquiredFeatureFromTrialList.Count == 0)
                    {
                        if (acquiredFeatureFromLocalList == null ||
                            acquiredFeatureFromLocalList.Count == 0)
                        {
                            if (acquiredFeatureFromCheckoutList == null ||
                                acquiredFeatureFromCheckoutList.Count == 0)
                            {
                                this.errorCode = 101;
                                return false;
                            }
                        }
                    }
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "GetLicenseExpiryDetails");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return false;
                }

                // Only the out error code is passed. It is read after the results are converted
                // rather than straight after Invoke.
                object[] parameters = new object[] { null };
                Hashtable getLicenseExpiryDetailsRequestResults =
                    (Hashtable)methodInfo.Invoke(objConnection, parameters);
                // If the assembly returns no table, the method still returns true, but with a null
                // list.
                if (getLicenseExpiryDetailsRequestResults != null)
                {
                    licenseExpiryDateList = new List<LicAcquisitionExpiryDetails>();
                    foreach (DictionaryEntry item in
                        getLicenseExpiryDetailsRequestResults)
                    {
                        // A usable value is a List<string> of exactly LICENSEEXPIRYINFOCOUNT (2)
                        // items: an expiry date text, then a coupon flag text. For example, a
                        // two-item list ending in "True" gives coupon true, while a three-item
                        // list or a non-list value is skipped silently.
                        List<string> expiryDayList = item.Value as List<string>;
                        if (expiryDayList != null && expiryDayList.Count ==
                            LICENSEEXPIRYINFOCOUNT)
                        {
                            // Both items are parsed with the invariant culture. An unparseable
                            // date or flag throws and turns the whole call into code 131 with no
                            // partial list returned.
                            DateTime expiryDate = DateTime.Parse(
                                    expiryDayList[0], CultureInfo.InvariantCulture);
                            bool coupon = Convert.ToBoolean(
                                expiryDayList[1], CultureInfo.InvariantCulture);
                            licenseExpiryDateList.Add(
                                new LicAcquisitionExpiryDetails(
                                    item.Key.ToString(), expiryDate, coupon));
                        }
                    }
                }

                // The method returns true regardless of this code, so a non-zero value here is
                // reported only through GetLicenseAcquisitionError.
                this.errorCode = Convert.ToInt32(parameters[0], CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::GetLicenseExpirationDetails() " + ex.Message + ex.StackTrace);
                // Code 131 is reserved for exceptions in the expiry lookup, such as parse failures
                // of the returned date or flag text.
                this.errorCode = 131;
                return false;
            }
        }

        /// <summary>
        /// Method releases the license.
        /// </summary>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool ReleaseLicense()
        {
            // Reset at entry. Codes from product validation or the assembly then replace it.
            this.errorCode = 0;
            try
            {
                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                //sync up product version if feature version is changed
                object acquiredFeatureList = this.acquiredFeatureList;
                // The state used for version syncing is chosen in the order main, checkout, local,
                // then trial. The first non-null one wins, even if it is empty.
                if (acquiredFeatureList == null && this.acquiredFeatureFromCheckoutList != null)
                {
                    acquiredFeatureList = this.acquiredFeatureFromCheckoutList;
                }

                if (acquiredFeatureList == null && this.acquiredFeatureFromLocalList != null)
                {
                    acquiredFeatureList = this.acquiredFeatureFromLocalList;
                }

                if (acquiredFeatureList == null && this.acquiredFeatureFromTrialList != null)
                {
                    acquiredFeatureList = this.acquiredFeatureFromTrialList;
                }

                // The chosen state is turned into Feature objects so the version helpers can
                // compare names and versions with plain properties.
                var acquiredFeatures = LicAPIConnectionUtility.ConvertFeatureObjects(
                    acquiredFeatureList);

                // This must run before AddProductLicenseInfo, because it may replace
                // ProductVersion with the version recorded on an acquired feature, and the product
                // parameters are built from ProductVersion.
                UpdateReleaseProductVersion(acquiredFeatures);
                if (!AddProductLicenseInfo(this.ProductName, this.ProductVersion))
                {
                    return false;
                }

                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return false;
                }

                // Release works only from the release queue. Features queued for acquisition are
                // not released unless also added with AddFeatureLicenseReleaseInfo.
                if (this.prodInputParams == null || this.featureReleaseCollection == null ||
                    !this.featureReleaseCollection.Any())
                {
                    this.errorCode = 103;
                    return false;
                }

                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "ReleaseLicense");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return false;
                }

                // Index 1 is filled only after the sync below, because
                // UpdateReleaseFeaturesVersion may clear and refill featureReleaseCollection with
                // corrected versions.
                object[] parameters = new object[] { this.prodInputParams, null, null };

                //sync up release feature version correct feature version if uninstall
                UpdateReleaseFeaturesVersion(acquiredFeatures);
                parameters[1] = this.featureReleaseCollection;

                parameters[2] = null;
                bool releaseLicenseRequestResult =
                    (bool)methodInfo.Invoke(objConnection, parameters);
                // The out error code comes back at index 2, matching the three-argument layout.
                this.errorCode = Convert.ToInt32(parameters[2], CultureInfo.InvariantCulture);

                // States are refreshed after the release so that later status and release-all
                // calls see what is still held.
                PropertyInfo tmpFeatureList = objType.GetProperty("AcquiredFeaturesState");
                if (tmpFeatureList != null)
                {
                    this.acquiredFeatureList = tmpFeatureList.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromTrial = objType.GetProperty(
                    "AcquiredFeaturesFromTrialState");
                if (tmpFeatureListFromTrial != null)
                {
                    this.acquiredFeatureFromTrialList = tmpFeatureListFromTrial.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromLocal = objType.GetProperty(
                    "AcquiredFeaturesFromLocalState");
                if (tmpFeatureListFromLocal != null)
                {
                    this.acquiredFeatureFromLocalList = tmpFeatureListFromLocal.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromCheckout = objType.GetProperty(
                    "AcquiredFeaturesFromCheckoutState");
                if (tmpFeatureListFromCheckout != null)
                {
                    this.acquiredFeatureFromCheckoutList = tmpFeatureListFromCheckout.GetValue(
                        objConnection, null);
                }

                // The cached device id is cleared only when both the main and trial states are
                // null after the release. Local and checkout states do not keep it alive, and the
                // next acquire will read or accept a fresh id.
                if (this.acquiredFeatureList == null && this.acquiredFeatureFromTrialList == null)
                {
                    this.acquiredDeviceId = string.Empty;
                }

                // The bool comes straight from the assembly, while errorCode holds its out code.
                // The two can disagree, so callers may need both.
                return releaseLicenseRequestResult;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::ReleaseLicense() " + ex.Message + ex.StackTrace);
                // Code 107 covers exceptions in all three release methods.
                this.errorCode = 107;
                return false;
            }
        }

        /// <summary>
        /// Method releases all the acquired license.
        /// </summary>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool ReleaseLicenseAll()
        {
            this.errorCode = 0;
            try
            {
                // Release-all needs no product info or queued features. It works from what the
                // instance reports as held.
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return false;
                }

                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "ReleaseAllLicenses");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return false;
                }

                // With nothing captured from an earlier acquire, the method logs the
                // NoAcquiredLicenses resource message and returns true with code 101, so "nothing
                // to release" counts as success. The method lookup above still runs first, so a
                // missing instance reports 111 instead.
                if (this.acquiredFeatureList == null && this.acquiredFeatureFromTrialList == null &&
                    this.acquiredFeatureFromLocalList == null &&
                    this.acquiredFeatureFromCheckoutList == null)
                {
                    LicAPIConnectionUtility.LogCustomMessages(Resources.NoAcquiredLicenses);
                    this.errorCode = 101;
                    return true;
                }

                // Only the out error code is passed. Its value is read back from parameters[0]
                // after Invoke.
                object[] parameters = new object[] { null };
                bool releaseLicenseRequestResult =
                    (bool)methodInfo.Invoke(objConnection, parameters);
                this.errorCode = Convert.ToInt32(parameters[0], CultureInfo.InvariantCulture);

                // States are refreshed after the release-all, so later calls see the assembly's
                // view rather than the old acquire results.
                PropertyInfo tmpFeatureList = objType.GetProperty("AcquiredFeaturesState");
                if (tmpFeatureList != null)
                {
                    this.acquiredFeatureList = tmpFeatureList.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromTrial = objType.GetProperty(
                    "AcquiredFeaturesFromTrialState");
                if (tmpFeatureListFromTrial != null)
                {
                    this.acquiredFeatureFromTrialList = tmpFeatureListFromTrial.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromLocal = objType.GetProperty(
                    "AcquiredFeaturesFromLocalState");
                if (tmpFeatureListFromLocal != null)
                {
                    this.acquiredFeatureFromLocalList = tmpFeatureListFromLocal.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromCheckout = objType.GetProperty(
                    "AcquiredFeaturesFromCheckoutState");
                if (tmpFeatureListFromCheckout != null)
                {
                    this.acquiredFeatureFromCheckoutList = tmpFeatureListFromCheckout.GetValue(
                        objConnection, null);
                }

                return releaseLicenseRequestResult;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::ReleaseLicenseAll() " + ex.Message + ex.StackTrace);
                this.errorCode = 107;
                return false;
            }
        }

        /// <summary>
        /// Method to release All the node license on particular machine
        /// </summary>
        /// <returns><see cref="string"/>error code or empty string if it is success</returns>
        public string ReleaseAllNodeLicenses()
        {
            // Empty string is returned both on success and on the 301, 111 and exception paths, so
            // callers need GetLicenseAcquisitionError to tell them apart.
            this.errorCode = 0;
            try
            {
                if (LicAPILoader.LicAPILoader.LCALLicAPIAssembly == null)
                {
                    this.errorCode = 301;
                    return string.Empty;
                }
                Type objType;
                MethodInfo methodInfo;
                object objConnection;
                LicAPIConnectionUtility.GetLICAPIMethods(
                    out objType,
                    out methodInfo,
                    out objConnection,
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    ConnServer.TYPENAME,
                    "ReleaseAllNodeLicenses");

                if (objConnection == null)
                {
                    this.errorCode = 111;
                    return string.Empty;
                }

                // The invoked method takes no arguments, and its returned string is passed through
                // unchanged. Unlike ReleaseLicenseAll, no check for held licenses is made first.
                string resultErrorCode = (string)methodInfo.Invoke(objConnection, null);

                // The same four-state refresh as the other release methods, so later status and
                // release calls reflect the node-wide release.
                PropertyInfo tmpFeatureList = objType.GetProperty("AcquiredFeaturesState");
                if (tmpFeatureList != null)
                {
                    this.acquiredFeatureList = tmpFeatureList.GetValue(objConnection, null);
                }

                PropertyInfo tmpFeatureListFromTrial = objType.GetProperty(
                    "AcquiredFeaturesFromTrialState");
                if (tmpFeatureListFromTrial != null)
                {
                    this.acquiredFeatureFromTrialList = tmpFeatureListFromTrial.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromLocal = objType.GetProperty(
                    "AcquiredFeaturesFromLocalState");
                if (tmpFeatureListFromLocal != null)
                {
                    this.acquiredFeatureFromLocalList = tmpFeatureListFromLocal.GetValue(
                        objConnection, null);
                }

                PropertyInfo tmpFeatureListFromCheckout = objType.GetProperty(
                    "AcquiredFeaturesFromCheckoutState");
                if (tmpFeatureListFromCheckout != null)
                {
                    this.acquiredFeatureFromCheckoutList = tmpFeatureListFromCheckout.GetValue(
                        objConnection, null);
                }

                return resultErrorCode;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::ReleaseAllNodeLicenses() " + ex.Message + ex.StackTrace);
                this.errorCode = 107;
                return string.Empty;
            }
        }

        /// <summary>
        /// Method resets the license requests collection.
        /// </summary>
        /// <returns><see cref="bool"/>True or False</returns>
        public bool ResetLicenseRequestInfo()
        {
            // Only the two queues are emptied. Acquired states, the cached device id and the
            // product parameter object stay as they are.
            try
            {
                this.errorCode = 0;
                // The null checks guard fields that the constructor always sets. Clearing keeps
                // the same list objects, so nothing else holding them is disturbed.
                if (this.featureCollection != null)
                {
                    this.featureCollection.Clear();
                }

                if (this.featureReleaseCollection != null)
                {
                    this.featureReleaseCollection.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::ResetLicenseRequestInfo() " + ex.Message + ex.StackTrace);
                this.errorCode = 106;
                return false;
            }
        }

        /// <summary>
        /// Method gets the last error code.
        /// </summary>
        /// <returns>License acquisition status.</returns>
        public int GetLicenseAcquisitionError()
        {
            // Holds the last code set by any method. Most entry points reset it to 0, but
            // GetSELicensePropertyList and the Add methods do not, so an older code can still be
            // read after them.
            return this.errorCode;
        }

        /// <summary>
        /// Implementation of IServerLicensing.Dispose.
        /// </summary>
        /// <returns>Returns true if dispose success.</returns>
        public bool DisposeMe()
        {
            // Nothing is released or cleared here, so licenses stay held until one of the release
            // methods is called.
            return true;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Model method which uses the activator class to instantiate and set the properties
        /// using reflection.
        /// </summary>
        /// <param name="assm">The assm.</param>
        /// <param name="className">Name of the class.</param>
        /// <param name="myDictionary">The my dictionary.</param>
        /// <returns>System.Object.</returns>
        private static object InitlizeObjWithReadValues(
            Assembly assm, string className, Dictionary<string, string> myDictionary)
        {
            // The type is looked up by full name in the given assembly. A null assembly or an
            // unknown name makes the next lines throw, and callers turn that into their own error
            // codes.
            Type type = assm.GetType(className);
            object obj = Activator.CreateInstance(type);
            foreach (KeyValuePair<string, string> pair in myDictionary)
            {
                // Every dictionary key must name a public property. A missing one gives a null
                // PropertyInfo and throws on SetValue.
                PropertyInfo propInfo = type.GetProperty(pair.Key);
                // Each string is converted to the property's declared type before assignment. For
                // example, if FeatureCount is an Int32 property, "5" is stored as 5. A value the
                // conversion rejects throws.
                propInfo.SetValue(
                    obj,
                    Convert.ChangeType(pair.Value, Type.GetType(propInfo.PropertyType.ToString())));
            }

            return obj;
        }

        /// <summary>
        /// Check whether feature count extracted from feature name is valid or not.
        /// </summary>
        /// <param name="featureCount">feature count in string format</param>
        /// <returns> validation result</returns>
        private static bool IsInValidFeatureCount(string featureCount)
        {
            try
            {
                int tmpNumber;
                // NumberStyles.Any with the invariant culture accepts surrounding spaces, a sign
                // and thousands separators. For example, " 1,000 " parses as 1000 and is valid,
                // while "2.5" fails to parse.
                if (int.TryParse(
                    featureCount,
                    NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out tmpNumber))
                {
                    // Zero is accepted as a valid count, and only negative results are rejected.
                    if (tmpNumber >= 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                LicAPIConnectionUtility.LogCustomMessages(
                    "ConnServer::IsInValidFeatureCount() " + ex.Message + ex.StackTrace);
            }
            catch (FormatException ex)
            {
                LicAPIConnectionUtility.LogCustomMessages(
                    "ConnServer::IsInValidFeatureCount() " + ex.Message + ex.StackTrace);
            }

            // Any text that does not parse as an integer falls through to here and is reported as
            // invalid.
            return true;
        }



        /// <summary>
        /// Method For adding Product License Info
        /// </summary>
        /// <param name="productName">Name of the product</param>
        /// <param name='version'>Version of the product</param>
        /// <returns>Returns true if the product license addition go successfull</returns>
        private bool AddProductLicenseInfo(string productName, string version)
        {
            try
            {
                // An empty ProductName stops every acquire, count and release call with 112 before
                // the assembly is touched.
                if (string.IsNullOrEmpty(productName))
                {
                    //PRODUCTNAMEERRORCODE
                    this.errorCode = 112;
                    return false;
                }

                // The version is optional. A null or empty version skips validation and is passed
                // on as given, and only a present value rejected by IsInValidFeatureVersion gives
                // 133.
                if (!string.IsNullOrEmpty(version) &&
                    LicAPIConnectionUtility.IsInValidFeatureVersion(version))
                {
                    this.errorCode = 133;
                    return false;
                }

                // The keys must match properties on the ProductInputParameters type, because
                // InitlizeObjWithReadValues sets them by name.
                Dictionary<string, string> product = new Dictionary<string, string>();
                product.Add("Name", productName);
                product.Add("Version", version);
                // The previous parameter object is replaced on every call, so the latest
                // ProductName and ProductVersion always win.
                this.prodInputParams = InitlizeObjWithReadValues(
                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                    "LicAPI.LicAPI.ProductInputParameters",
                    product);
                if (this.prodInputParams == null)
                {
                    this.errorCode = 102;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    "ConnServer::AddProductLicenseInfo() " + ex.Message + ex.StackTrace);
                this.errorCode = 102;
                return false;
            }
        }

        /// <summary>
        /// UpdateReleaseFeaturesVersion
        /// </summary>
        /// <param name="acquiredFeatures">acquired feature as input</param>
        private void UpdateReleaseFeaturesVersion(List<Feature> acquiredFeatures)
        {
            try
            {
                // With no acquired features to compare against, the release queue is left exactly
                // as the caller built it.
                if (acquiredFeatures == null || !acquiredFeatures.Any())
                {
                    return;
                }

                // The queued release objects are converted to Feature values so their names and
                // versions can be read and changed directly.
                var origFeatures =
                    LicAPIConnectionUtility.ConvertFeatureObjects(this.featureReleaseCollection);
                // The queue is rebuilt only if at least one version changes, which avoids
                // recreating the reflected objects needlessly.
                bool updateRequired = false;

                if (origFeatures != null && origFeatures.Any())
                {
                    foreach (var releaseRequestedFeature in origFeatures)
                    {
                        string featureName = string.Format(
                            "{0}-{1}", this.ProductName, releaseRequestedFeature.FeatureName);

                        // Acquired feature names carry the product name as a prefix, so the
                        // release name is rebuilt as "Product-Feature" to match them. For example,
                        // product "P" and feature "F" give "P-F".
                        var acquiredRequestedFeature =
                            acquiredFeatures.Where(a => a.FeatureName.Equals(featureName));

                        // Queued features with no acquired counterpart under the product-prefixed
                        // name keep their requested version.
                        if (acquiredRequestedFeature.Any())
                        {
                            //if matching version found with the release requested feature
                            //then dont update the version.
                            if (
                                acquiredRequestedFeature.Any(
                                    a => a.FeatureVersion.Equals(
                                        releaseRequestedFeature.FeatureVersion)))
                            {
                                // An exact version match means the request already names a held
                                // version, so this feature is left alone.
                                continue;
                            }

                            // Candidates are sorted by version text and the first is taken. For
                            // example, acquired versions "2.0" and "1.0" for a request of "3.0"
                            // leave the request at "1.0".
                            acquiredRequestedFeature = acquiredRequestedFeature.OrderBy(
                                a => a.FeatureVersion);
                            if (!acquiredRequestedFeature.FirstOrDefault().FeatureVersion.Equals(
                                releaseRequestedFeature.FeatureVersion))
                            {
                                //Update the version in the reelase feature provided by the
                                //product, with the version available from the acquired list.
                                updateRequired = true;
                                releaseRequestedFeature.FeatureVersion =
                                    acquiredRequestedFeature.FirstOrDefault().FeatureVersion;
                            }
                        }
                    }
                }

                // The queue is cleared and refilled from the Feature values so the new versions
                // reach the assembly. Order and counts are kept, and each count is turned back
                // into text for InitlizeObjWithReadValues.
                if (updateRequired)
                {
                    this.featureReleaseCollection.Clear();
                    if (origFeatures != null && origFeatures.Any())
                    {
                        foreach (var releaseRequestedFeature in origFeatures)
                        {
                            Dictionary<string, string> feature = new Dictionary<string, string>();
                            feature.Add("FeatureName", releaseRequestedFeature.FeatureName);
                            feature.Add(
                                "FeatureCount", releaseRequestedFeature.FeatureCount.ToString());
                            feature.Add("FeatureVersion", releaseRequestedFeature.FeatureVersion);

                            this.featureReleaseCollection.Add(
                                InitlizeObjWithReadValues(
                                    LicAPILoader.LicAPILoader.LCALLicAPIAssembly,
                                    "LicAPI.LicAPI.Feature",
                                    feature));
                        }
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                // Only cast failures are absorbed here. Any other exception propagates to
                // ReleaseLicense and is reported as code 107.
                Logger.LogTrace(
                    "ConnServer::UpdateReleaseFeaturesVersion() " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// UpdateReleaseProductVersion
        /// </summary>
        /// <param name="acquiredFeatures">acquired feature as input</param>
        private void UpdateReleaseProductVersion(List<Feature> acquiredFeatures)
        {
            try
            {
                // With no acquired features, ProductVersion is left as the caller set it.
                if (acquiredFeatures == null || !acquiredFeatures.Any())
                {
                    return;
                }

                foreach (var releaseRequestedFeature in acquiredFeatures)
                {
                    // Independent features and those whose names end with the IncrementalQualifier
                    // resource are ignored, so only product-bound base features can change the
                    // product version.
                    if (!releaseRequestedFeature.IsIndependent &&
                        !releaseRequestedFeature.FeatureName.EndsWith(
                        Resources.IncrementalQualifier, StringComparison.Ordinal))
                    {
                        // The name is split on '-' and the first part is compared with
                        // ProductName. For example, acquired "P-F" at version "2.0" with
                        // ProductName "P" and ProductVersion "1.0" sets ProductVersion to "2.0".
                        var splitResult = releaseRequestedFeature.FeatureName.Split('-');
                        if (splitResult.Any() && splitResult[0].Equals(this.ProductName) &&
                            !releaseRequestedFeature.FeatureVersion.Equals(this.ProductVersion))
                        {
                            this.ProductVersion = releaseRequestedFeature.FeatureVersion;
                            // The first matching feature decides the version. The change persists
                            // on the public property, so later acquire and count calls also use
                            // it.
                            break;
                        }
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                // Only cast failures are logged and absorbed here. Any other exception reaches
                // ReleaseLicense's handler and becomes code 107.
                Logger.LogTrace(
                    "ConnServer::UpdateReleaseProductVersion() " + ex.Message + ex.StackTrace);
            }
        }

        #endregion
    }
}
