/*
 * Wraps a licensing client connection that lives in an assembly loaded at run time
 * (LicAPILoader.LCALLicAPIAssembly), reaching its type, methods and properties only by reflection.
 * A caller first builds a request with AddLicenseRequestInfo, which stores a reflected
 * ClientInputParameters object in inputParams. The caller then uses AcquireLicense,
 * ReleaseLicense, GetLicenseStatus or GetLicenseExpirationDetails; each resolves the named method
 * on TYPENAME, invokes it with that request and an out error slot, and records the code in errCode
 * for GetLicenseAcquisitionError. Acquire and release calls copy three acquired-feature state
 * properties into fields that later ReleaseLicense, ReleaseAllLicenses, GetLicenseStatus and
 * GetLicenseExpirationDetails calls test for emptiness. ReleaseAllLicenses instead uses a device
 * id type and id stored beforehand by AddReleaseAllRequestInfo. Device ids come from the host
 * name, and MAC-address helpers fall back from network interfaces to WMI to nbtstat output.
 */
namespace LicAPI.IConnectionClient
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Management;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Linq;

    using ArchestrA.Utility;
    using LicAPI.LicAPILoader;
    using LicAPI.LicAPIConnection;
    using global::LicAPIConnection;

    using ArchestrA.Diagnostics;
    using LicAPI.IConnectionServer;

    /// <summary>
    /// Implements IClientLicensing by keeping one client's request, release-all device id and
    /// acquired-feature state between calls. Each operation asks GetLICAPIMethods again for the
    /// reflected connection type, method and instance rather than caching them in a field.
    /// </summary>
    public class ConnClient: IClientLicensing
    {
        #region Private Const
        /// <summary>
        /// Full name of the reflected connection type; AcquireLicense, ReleaseLicense and the other
        /// operations look their methods up on it by name through GetLICAPIMethods.
        /// </summary>
        private const string TYPENAME = "LicAPI.LicAPI.ClientConnection";
        /// <summary>
        /// Number of strings an expiry entry must carry in GetLicenseExpirationDetails: index 0 is
        /// the expiry date text and index 1 the global-expiry flag. Entries of any other length are
        /// skipped.
        /// </summary>
        private const int LICENSEEXPIRYINFOCOUNT = 2;
        /// <summary>
        /// Milliseconds that GetLicenseStatus and GetLicenseExpirationDetails sleep when
        /// inputParams is still null, before they invoke the reflected method.
        /// </summary>
        private const int DEFAULTWAITTIME = 1000;
        #endregion

        #region Private members
        /// <summary>
        /// These three feature-state fields are copied from the connection object's
        /// ClientAcquired...State properties after each acquire or release call. All three null
        /// means nothing has been acquired, and ReleaseLicense, ReleaseAllLicenses and
        /// GetLicenseStatus check for that before invoking anything.
        /// </summary>
        private Object clientAcquiredFeatureList = null;
        private Object clientAcquiredFeatureFromLocalList = null;
        private Object clientAcquiredFeatureFromCheckOutList = null;
        /// <summary>
        /// Last status code, read by GetLicenseAcquisitionError. Most operations clear it to zero
        /// on entry and then overwrite it with the reflected method's out value, a
        /// ClientStatusCodes value, or a literal code.
        /// </summary>
        private Int32 errCode = 0;
        /// <summary>
        /// Instance of the reflected ClientInputParameters type, built by AddLicenseRequestInfo and
        /// passed as the first argument to acquire, release, status and expiry calls.
        /// ResetLicenseRequestInfo sets it back to null.
        /// </summary>
        private Object inputParams = null;
        /// <summary>
        /// Device id type and device id set by AddReleaseAllRequestInfo; they are used only as the
        /// arguments of ReleaseAllLicenses.
        /// </summary>
        private Object deviceIdType = null;
        private Object deviceId = null;
        #endregion Private members

        #region Static constructor
        /// <summary>
        /// Factory that returns a new instance with no request info, no acquired features and a
        /// zero error code.
        /// </summary>
        public static ConnClient CreateImplementClassInstance()
        {
            return new ConnClient();
        }
        #endregion

        #region IClient Interface methods

        /// <summary>
        /// Releases nothing and always reports success; the instance keeps all of its fields.
        /// </summary>
        public bool DisposeMe()
        {
            return true;
        }

        //this method is used to get the Device id required for acquiring and releasing licenses.
        public bool GetDeviceIdentity(out String deviceid)
        {
            // The device id is derived from the host name rather than a MAC address. FetchDeviceId
            // already upper-cases it with the invariant culture, and the extra ToUpper below uses
            // the current culture.
            Logger.LogEntryExit("Entry - GetDeviceIdentity().");
            try
            {
                deviceid = FetchDeviceId(DeviceIdType.HostName);
                // An empty id means neither Dns.GetHostName nor Environment.MachineName produced a
                // name. This is reported as NetworkAdapterNotUp, with the empty or null value left
                // in the out parameter.
                if (String.IsNullOrEmpty(deviceid))
                {
                    errCode = (Int32)ClientStatusCodes.NetworkAdapterNotUp;
                    return false;
                }

                deviceid = deviceid.ToUpper();
                Logger.LogEntryExit("Exit - GetDeviceIdentity().");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes a false result with an empty id and the
                // NetworkAdapterNotUp code, so callers only need to check the return value and
                // GetLicenseAcquisitionError.
                Logger.LogTrace("ConnClient::GetDeviceIdentity() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.NetworkAdapterNotUp;
                deviceid = String.Empty;
                Logger.LogEntryExit("Exit - GetDeviceIdentity().");
                return false;
            }
        }

        //this method is used to add client request information required for acquiring licenses.
        public bool AddLicenseRequestInfo(String prodName, String version, String connectionType, String device_id)
        {
            // Validates the three request fields in order (product name, version, connection type)
            // and stops at the first failure with its own status code. On a validation failure the
            // previous inputParams is kept, because the field is only replaced at the end of the
            // method.
            Logger.LogEntryExit("Entry - AddLicenseRequestInfo().");

            // Product Name is the main key required to acquire the product's license.
            try
            {
                if (String.IsNullOrEmpty(prodName))
                {
                    errCode = (Int32)ClientStatusCodes.InvalidProductName;
                    Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                    return false;
                }

                // The version number, if available, indicates the product's version number to be checked 
                // with the SiteServerCAL table.
                if (!String.IsNullOrEmpty(version) && LicAPIConnectionUtility.IsInValidFeatureVersion(version))
                {
                    // A null or empty version skips this check and is stored as given; only a
                    // non-empty string goes through IsInValidFeatureVersion.
                    errCode = (Int32)ClientStatusCodes.InvalidversioNumber;
                    Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                    return false;
                }

                // The connection type indicates whether this product is 'Read/Write' product or just 'Reader'.
                if (String.IsNullOrEmpty(connectionType))
                {
                    errCode = (Int32)ClientStatusCodes.InvalidConnection;
                    Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                    return false;
                }

                // Keys must match property names of the reflected ClientInputParameters type,
                // because InitlizeObjWithReadValues looks each one up by name. ConnectionType is
                // the only key converted with Enum.Parse.
                Dictionary<String, String> clientInputParams = new Dictionary<string, string>();
                // Only the two known connection kinds become the ConnectionType property.
                // String.Equals here is ordinal and case-sensitive, so a differently cased value
                // such as "RConnect" falls into the else branch.
                if (connectionType.Equals(ConnectionType.rwconnect.ToString())
                    || connectionType.Equals(ConnectionType.rconnect.ToString()))
                {
                    clientInputParams.Add("ConnectionType", connectionType);
                }
                else
                {
                    // this part is to handle the cases where a product requests for a new client connection type 
                    // other than rconnect or rwconnect this part is still to support all new client connection URL 
                    // calls other than that specifed in new HDA cals.
                    prodName = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", prodName, connectionType);
                }

                // For any other kind the name carries it instead. For example, product "Hist" with
                // connection type "query" is sent as Name "Hist-query", and no ConnectionType
                // entry is added, so that property keeps its default.
                clientInputParams.Add("Name", prodName);
                clientInputParams.Add("Version", version);
                // DeviceIdType is always sent as the text "string" here, whatever form the device
                // id has.
                clientInputParams.Add("DeviceIdType", "string");

                // A null device id stays null and is stored under DeviceId as it is; otherwise
                // surrounding white space is removed first.
                if (device_id != null)
                {
                    device_id = device_id.Trim();
                }

                // An id not already ending in ".2" is upper-cased and given a dot plus the text of
                // ClientStatusCodes.DeviceIDPlatformInfoDefault, so " host01 " becomes "HOST01."
                // followed by that text. An id already ending in ".2" keeps its original casing
                // here.
                if (!String.IsNullOrEmpty(device_id) && !device_id.EndsWith(".2"))
                {
                    device_id = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", device_id.ToUpperInvariant(), ClientStatusCodes.DeviceIDPlatformInfoDefault);
                }
                clientInputParams.Add("DeviceId", device_id);

                // Builds a fresh ClientInputParameters object from the dictionary and replaces any
                // earlier request. An unknown key or an unparsable connection type throws, and the
                // catch below handles it.
                inputParams = InitlizeObjWithReadValues(LicAPILoader.LCALLicAPIAssembly, "LicAPI.LicAPI.ClientInputParameters", clientInputParams);

                Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::AddLicenseRequestInfo(string,string,string,string) " + ex.Message + ex.StackTrace);
                // Exceptions in this method report the literal code 102 rather than a named
                // status.
                errCode = 102;
                Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                return false;
            }
        }

        //this method is used to add client request information required for acquiring licenses.
        public bool AddLicenseRequestInfo(String prodName, String version, String connectionType, String deviceid, String userName)
        {
            // Builds the base request first, because AddInputParameterProperty needs a non-null
            // inputParams. If that step fails, its error code is kept and the user name is not
            // applied.
            Logger.LogEntryExit("Entry - AddLicenseRequestInfo().");

            try
            {
                bool isSuccess = AddLicenseRequestInfo(prodName, version, connectionType, deviceid);
                if (!isSuccess)
                {
                    Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                    return false;
                }
                // A null or empty user name is skipped; the UserName property keeps the new
                // object's default, and the result stays true.
                if (!string.IsNullOrEmpty(userName))
                {
                    // Add the user name to client input parameter.
                    isSuccess = AddInputParameterProperty(LicAPILoader.LCALLicAPIAssembly, "LicAPI.LicAPI.ClientInputParameters", "UserName", userName);
                }
                Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                return isSuccess;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::AddLicenseRequestInfo(string,string,string,string,string) " + ex.Message + ex.StackTrace);
                errCode = 102;
                Logger.LogEntryExit("Exit - AddLicenseRequestInfo().");
                return false;
            }
        }

        // this method is used to reset the license acquisition request
        public bool ResetLicenseRequestInfo()
        {
            Logger.LogEntryExit("Entry - ResetLicenseRequestInfo().");
            try
            {
                // Clears only the request and the error code. The acquired-feature fields and the
                // release-all device id remain, so ReleaseLicense can still see earlier
                // acquisitions.
                errCode = 0;
                inputParams = null;
                Logger.LogEntryExit("Exit - ResetLicenseRequestInfo().");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::ResetLicenseRequestInfo() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.ResetLicenseFailed;
                Logger.LogEntryExit("Exit - ResetLicenseRequestInfo().");
                return false;
            }
        }

        // this method is used to actually acquire the license
        public bool AcquireLicense()
        {
            // AddLicenseRequestInfo is expected to run first, because inputParams is passed to the
            // reflected method as it stands.
            Logger.LogEntryExit("Entry - AcquireLicense().");
            errCode = 0;
            try
            {
                // Without the loaded assembly nothing can be resolved; this method and the other
                // operations report the literal code 301 in that case.
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - AcquireLicense().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo acquireLicMethod;
                Object clientConnectionObj;

                // GetLICAPIMethods fills in the connection type, the named method and an instance
                // from the loaded assembly. Only a null instance is treated as a load failure
                // here.
                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out acquireLicMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "AcquireLicense");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - AcquireLicense().");
                    return false;
                }

                // Slot 0 carries the request and slot 1 receives the out error value.
                // MethodInfo.Invoke writes out parameters back into the argument array, which is
                // why the array is kept in a variable and read after the call.
                Object[] licParams = new Object[2];
                licParams[0] = inputParams;
                licParams[1] = null;

                Boolean status = (Boolean)acquireLicMethod.Invoke(clientConnectionObj, licParams);
                // Convert.ToInt32 of null gives 0, so errCode is 0 when the method leaves slot 1
                // unset. A returned code of 5 becomes errCode 5, whatever the Boolean status is.
                errCode = Convert.ToInt32(licParams[1], CultureInfo.InvariantCulture);

                // Copies the three feature-state properties after the call, so later release,
                // status and expiry calls see the latest state. If the type lacks one of these
                // properties, the matching field keeps its previous value.
                PropertyInfo clientAcquiredFeatures = clientConnectionType.GetProperty("ClientAcquiredFeaturesState");
                if (clientAcquiredFeatures != null)
                {
                    clientAcquiredFeatureList = clientAcquiredFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredLocalFeatures = clientConnectionType.GetProperty("ClientAcquiredLocalFeaturesState");
                if (clientAcquiredLocalFeatures != null)
                {
                    clientAcquiredFeatureFromLocalList = clientAcquiredLocalFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredCheckedOutFeatures = clientConnectionType.GetProperty("ClientAcquiredCheckedOutFeaturesState");
                if (clientAcquiredCheckedOutFeatures != null)
                {
                    clientAcquiredFeatureFromCheckOutList = clientAcquiredCheckedOutFeatures.GetValue(clientConnectionObj, null);
                }

                Logger.LogEntryExit("Exit - AcquireLicense().");
                return status;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown inside the reflected method or a failed
                // Boolean cast, reports LicenseAcquisitionFailed.
                Logger.LogTrace("ConnClient::AcquireLicense() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseAcquisitionFailed;
                Logger.LogEntryExit("Exit - AcquireLicense().");
                return false;
            }
        }

        // this method is used to actually acquire and reserve license.
        public bool AcquireAndReserveLicense()
        {
            // Follows the same steps as AcquireLicense and differs only in the reflected method
            // name, so both leave errCode and the three feature fields in the same shape.
            Logger.LogEntryExit("Entry - AcquireAndReserveLicense().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - AcquireAndReserveLicense().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo acquireAndReserveLicenseMethod;
                Object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out acquireAndReserveLicenseMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "AcquireAndReserveLicense");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - AcquireAndReserveLicense().");
                    return false;
                }

                Object[] licParams = new Object[2];
                licParams[0] = inputParams;
                licParams[1] = null;

                Boolean status = (Boolean)acquireAndReserveLicenseMethod.Invoke(clientConnectionObj, licParams);
                errCode = Convert.ToInt32(licParams[1], CultureInfo.InvariantCulture);

                PropertyInfo clientAcquiredFeatures = clientConnectionType.GetProperty("ClientAcquiredFeaturesState");
                if (clientAcquiredFeatures != null)
                {
                    clientAcquiredFeatureList = clientAcquiredFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredLocalFeatures = clientConnectionType.GetProperty("ClientAcquiredLocalFeaturesState");
                if (clientAcquiredLocalFeatures != null)
                {
                    clientAcquiredFeatureFromLocalList = clientAcquiredLocalFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredCheckedOutFeatures = clientConnectionType.GetProperty("ClientAcquiredCheckedOutFeaturesState");
                if (clientAcquiredCheckedOutFeatures != null)
                {
                    clientAcquiredFeatureFromCheckOutList = clientAcquiredCheckedOutFeatures.GetValue(clientConnectionObj, null);
                }

                Logger.LogEntryExit("Exit - AcquireAndReserveLicense().");
                return status;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::AcquireAndReserveLicense() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseAcquisitionFailed;
                Logger.LogEntryExit("Exit - AcquireAndReserveLicense().");
                return false;
            }
        }
        /// This method is used to fetch the error code of the
        /// AcquireLicense or ReleaseLicense method.  
        /// @return  @link ErrorCodes.
        public int GetLicenseAcquisitionError()
        {
            // Returns the code left by the last operation that set it. AddLicenseRequestInfo,
            // AddReleaseAllRequestInfo and GetDeviceIdentity do not clear it on entry, so an
            // earlier code can remain after they succeed.
            return errCode;
        }

        // this method is used to release the client acquired license.
        public bool ReleaseLicense()
        {
            // Releases the licenses described by inputParams. The reflected instance is resolved
            // before the acquired-state check, so a load failure is reported even when nothing was
            // acquired.
            Logger.LogEntryExit("Entry - ReleaseLicense().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - ReleaseLicense().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo releaseLicMethod;
                Object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out releaseLicMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "ReleaseLicense");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - ReleaseLicense().");
                    return false;
                }

                // When all three feature fields are null the call is skipped and reports success,
                // but errCode is set to NoProductLicense. Callers that need to tell these two
                // cases apart must read GetLicenseAcquisitionError.
                if (clientAcquiredFeatureList == null && clientAcquiredFeatureFromLocalList == null
                    && clientAcquiredFeatureFromCheckOutList == null)
                {
                    LicAPIConnectionUtility.LogCustomMessages(Resources.NoAcquiredLicenses);
                    errCode = (Int32)ClientStatusCodes.NoProductLicense;
                    Logger.LogEntryExit("Exit - ReleaseLicense().");
                    return true;
                }

                Object[] licParams = new Object[2];
                licParams[0] = inputParams;
                licParams[1] = null;

                Boolean status = (Boolean)releaseLicMethod.Invoke(clientConnectionObj, licParams);
                errCode = Convert.ToInt32(licParams[1], CultureInfo.InvariantCulture);

                // Later calls see the state refreshed after the release. If the connection object
                // reports null for all three, a second ReleaseLicense takes the early return
                // above.
                PropertyInfo clientAcquiredFeatures = clientConnectionType.GetProperty("ClientAcquiredFeaturesState");
                if (clientAcquiredFeatures != null)
                {
                    clientAcquiredFeatureList = clientAcquiredFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredLocalFeatures = clientConnectionType.GetProperty("ClientAcquiredLocalFeaturesState");
                if (clientAcquiredLocalFeatures != null)
                {
                    clientAcquiredFeatureFromLocalList = clientAcquiredLocalFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredCheckedOutFeatures = clientConnectionType.GetProperty("ClientAcquiredCheckedOutFeaturesState");
                if (clientAcquiredCheckedOutFeatures != null)
                {
                    clientAcquiredFeatureFromCheckOutList = clientAcquiredCheckedOutFeatures.GetValue(clientConnectionObj, null);
                }

                Logger.LogEntryExit("Exit - ReleaseLicense().");
                return status;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::ReleaseLicense() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseReleaseFailed;
                Logger.LogEntryExit("Exit - ReleaseLicense().");
                return false;
            }
        }

        // this method is used to release all the client acquired license for a specific device.
        public bool ReleaseAllLicenses()
        {
            // Uses the device id type and device id stored by AddReleaseAllRequestInfo rather than
            // inputParams; if that method was never called, both arguments are null.
            Logger.LogEntryExit("Entry - ReleaseAllLicenses().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - ReleaseAllLicenses().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo releaseAllLicMethod;
                Object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out releaseAllLicMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "ReleaseAllLicenses");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - ReleaseAllLicenses().");
                    return false;
                }

                if (clientAcquiredFeatureList == null && clientAcquiredFeatureFromLocalList == null
                    && clientAcquiredFeatureFromCheckOutList == null)
                {
                    LicAPIConnectionUtility.LogCustomMessages(Resources.NoAcquiredLicenses);
                    errCode = (Int32)ClientStatusCodes.NoProductLicense;
                    Logger.LogEntryExit("Exit - ReleaseAllLicenses().");
                    return true;
                }

                // Three slots: the device id type, the device id, and the out error value, which
                // is read back from index 2.
                Object[] licParams = new Object[3];
                licParams[0] = deviceIdType;
                licParams[1] = deviceId;
                licParams[2] = null;

                Boolean status = (Boolean)releaseAllLicMethod.Invoke(clientConnectionObj, licParams);
                errCode = Convert.ToInt32(licParams[2], CultureInfo.InvariantCulture);

                PropertyInfo clientAcquiredFeatures = clientConnectionType.GetProperty("ClientAcquiredFeaturesState");
                if (clientAcquiredFeatures != null)
                {
                    clientAcquiredFeatureList = clientAcquiredFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredLocalFeatures = clientConnectionType.GetProperty("ClientAcquiredLocalFeaturesState");
                if (clientAcquiredLocalFeatures != null)
                {
                    clientAcquiredFeatureFromLocalList = clientAcquiredLocalFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredCheckedOutFeatures = clientConnectionType.GetProperty("ClientAcquiredCheckedOutFeaturesState");
                if (clientAcquiredCheckedOutFeatures != null)
                {
                    clientAcquiredFeatureFromCheckOutList = clientAcquiredCheckedOutFeatures.GetValue(clientConnectionObj, null);
                }

                Logger.LogEntryExit("Exit - ReleaseAllLicenses().");
                return status;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::ReleaseAllLicenses() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseReleaseFailed;
                Logger.LogEntryExit("Exit - ReleaseAllLicenses().");
                return false;
            }
        }

        // this method is used to release all the client acquired license for a specific device.
        public string ReleaseAllNodeLicenses(object deviceIdType, object deviceId)
        {
            // Takes the device id type and id as arguments, which hide the fields of the same
            // names, and returns the reflected method's string result. An empty string signals a
            // failure whose reason is in errCode.
            Logger.LogEntryExit("Entry - ReleaseAllNodeLicenses().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - ReleaseAllNodeLicenses().");
                    return string.Empty;
                }
                Type clientConnectionType;
                MethodInfo releaseAllLicMethod;
                Object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out releaseAllLicMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "ReleaseAllNodeLicenses");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - ReleaseAllNodeLicenses().");
                    return string.Empty;
                }

                // This call has no out error slot and no acquired-state check, so on success
                // errCode stays at the zero set on entry.
                Object[] licParams = new Object[2];
                licParams[0] = deviceIdType;
                licParams[1] = deviceId;

                // The result is cast to string, so a null return reaches the caller as null rather
                // than as an empty string.
                string licenseStatus = (string)releaseAllLicMethod.Invoke(clientConnectionObj, licParams);

                PropertyInfo clientAcquiredFeatures = clientConnectionType.GetProperty("ClientAcquiredFeaturesState");
                if (clientAcquiredFeatures != null)
                {
                    clientAcquiredFeatureList = clientAcquiredFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredLocalFeatures = clientConnectionType.GetProperty("ClientAcquiredLocalFeaturesState");
                if (clientAcquiredLocalFeatures != null)
                {
                    clientAcquiredFeatureFromLocalList = clientAcquiredLocalFeatures.GetValue(clientConnectionObj, null);
                }

                PropertyInfo clientAcquiredCheckedOutFeatures = clientConnectionType.GetProperty("ClientAcquiredCheckedOutFeaturesState");
                if (clientAcquiredCheckedOutFeatures != null)
                {
                    clientAcquiredFeatureFromCheckOutList = clientAcquiredCheckedOutFeatures.GetValue(clientConnectionObj, null);
                }

                Logger.LogEntryExit("Exit - ReleaseAllNodeLicenses().");
                return licenseStatus;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::ReleaseAllNodeLicenses() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseReleaseFailed;
                Logger.LogEntryExit("Exit - ReleaseAllNodeLicenses().");
                return string.Empty;
            }
        }

        // this method is used to get the status of the acquired licenses.
        public bool GetLicenseStatus(out List<LicAcquisitionFeatureExpirationStatus> featureList)
        {
            // Returns one LicAcquisitionFeatureExpirationStatus per entry of the Hashtable that
            // the reflected GetLicenseStatus returns. featureList is null on every false path.
            Logger.LogEntryExit("Entry - GetLicenseStatus().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    featureList = null;
                    Logger.LogEntryExit("Exit - GetLicenseStatus().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo licStatusMethod;
                Object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out licStatusMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "GetLicenseStatus");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    featureList = null;
                    Logger.LogEntryExit("Exit - GetLicenseStatus().");
                    return false;
                }

                // Unlike the release methods, having no acquired features is a failure here: the
                // method returns false with NoProductLicense.
                if (clientAcquiredFeatureList == null && clientAcquiredFeatureFromLocalList == null
                    && clientAcquiredFeatureFromCheckOutList == null)
                {
                    errCode = (Int32)ClientStatusCodes.NoProductLicense;
                    featureList = null;
                    Logger.LogEntryExit("Exit - GetLicenseStatus().");
                    return false;
                }

                // Sleeps once for DEFAULTWAITTIME so that another thread's AddLicenseRequestInfo
                // can fill inputParams. After the wait the call goes ahead with whatever the field
                // holds.
                if (inputParams == null)
                {
                    Logger.LogCustom("Client input parameters is null at this moment. Waiting to get license status details.");
                    System.Threading.Thread.Sleep(DEFAULTWAITTIME);
                }

                Object[] licParams = new Object[2];
                licParams[0] = inputParams;
                licParams[1] = null;

                Hashtable licensedFeatures = (Hashtable)licStatusMethod.Invoke(clientConnectionObj, licParams);
                // errCode is taken from the out slot before the null check, so a null table
                // returns false with the reflected method's code, or 0 if it set none.
                errCode = Convert.ToInt32(licParams[1], CultureInfo.InvariantCulture);

                if (licensedFeatures == null)
                {
                    featureList = null;
                    Logger.LogEntryExit("Exit - GetLicenseStatus().");
                    return false;
                }
                featureList = new List<LicAcquisitionFeatureExpirationStatus>();
                // Keys and values are cast to string; a non-string entry throws, and the catch
                // reports GetLicenseStatusFailed. Hashtable enumeration order is not defined, so
                // the order of the list should not be relied on.
                foreach (DictionaryEntry dictionaryEntry in licensedFeatures)
                {
                    featureList.Add(new LicAcquisitionFeatureExpirationStatus((string)dictionaryEntry.Key, (string)dictionaryEntry.Value));
                }

                Logger.LogEntryExit("Exit - GetLicenseStatus().");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::GetLicenseStatus() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.GetLicenseStatusFailed;

                featureList = null;
                Logger.LogEntryExit("Exit - GetLicenseStatus().");
                return false;
            }
        }

        // this method is used to get the expiry date of the acquired licenses.
        public bool GetLicenseExpirationDetails(out List<LicAcquisitionExpiryDetails> featureExpiryDateList)
        {
            // Checks the stored feature lists before resolving the reflected method, the reverse
            // of GetLicenseStatus. With nothing acquired it returns NoProductLicense even if the
            // connection type cannot be loaded.
            Logger.LogEntryExit("Entry - GetLicenseExpirationDetails().");
            featureExpiryDateList = null;
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - GetLicenseExpirationDetails().");
                    return false;
                }

                IList acquiredLocalNonCheckedOutFeatures = null;
                // Each field is used only if it is enumerable, and it is then cast to IList. An
                // enumerable that is not an IList throws at the cast and ends in the catch with
                // code 131.
                if (clientAcquiredFeatureList is IEnumerable)
                {
                    acquiredLocalNonCheckedOutFeatures = (IList)clientAcquiredFeatureList;
                }

                IList acquiredLocalFeatures = null;
                if (clientAcquiredFeatureFromLocalList is IEnumerable)
                {
                    acquiredLocalFeatures = (IList)clientAcquiredFeatureFromLocalList;
                }

                IList acquiredCheckedOutFeatures = null;
                if (clientAcquiredFeatureFromCheckOutList is IEnumerable)
                {
                    acquiredCheckedOutFeatures = (IList)clientAcquiredFeatureFromCheckOutList;
                }

                // If all three list are empty - means there are no acquired product to fetch license 
                // expiration details on.
                if (acquiredLocalNonCheckedOutFeatures == null || acquiredLocalNonCheckedOutFeatures.Count == 0)
                {
                    // Because of the nesting, the call stops only when all three lists are null or
                    // have Count 0. One non-empty list is enough to continue; for example, counts
                    // 0, 0 and 1 proceed.
                    if (acquiredLocalFeatures == null || acquiredLocalFeatures.Count == 0)
                    {
                        if (acquiredCheckedOutFeatures == null || acquiredCheckedOutFeatures.Count == 0)
                        {
                            errCode = (Int32)ClientStatusCodes.NoProductLicense;
                            featureExpiryDateList = null;
                            Logger.LogEntryExit("Exit - GetLicenseExpirationDetails().");
                            return false;
                        }
                    }
                }

                Type clientConnectionType;
                MethodInfo licExpiryMethod;
                object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out licExpiryMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "GetLicenseExpiryDetails");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    featureExpiryDateList = null;
                    Logger.LogEntryExit("Exit - GetLicenseExpirationDetails().");
                    return false;
                }

                // The same one-time wait as in GetLicenseStatus, for the same reason.
                if (inputParams == null)
                {
                    Logger.LogCustom("Client input parameters is null at this moment. Waiting to get license expiration details.");
                    System.Threading.Thread.Sleep(DEFAULTWAITTIME);
                }

                Object[] licParams = new Object[2];
                licParams[0] = inputParams;
                licParams[1] = null;

                Hashtable licenseExpiryResult = (Hashtable)licExpiryMethod.Invoke(clientConnectionObj, licParams);

                // A null table leaves featureExpiryDateList null, yet the method still returns
                // true, so callers must check the list as well as the result.
                if (licenseExpiryResult != null)
                {
                    featureExpiryDateList = new List<LicAcquisitionExpiryDetails>();
                    foreach (DictionaryEntry dictionaryEntry in licenseExpiryResult)
                    {
                        // Each value must be a List<string> of exactly two items. The first is
                        // parsed as a date with the invariant culture and the second as a Boolean
                        // global-expiry flag. A value of another type or with three strings is
                        // dropped without error.
                        var values = dictionaryEntry.Value as List<string>;

                        if (values != null && values.Count == LICENSEEXPIRYINFOCOUNT)
                        {
                            // An unparsable date or Boolean throws and discards the whole list
                            // through the catch, which reports 131.
                            DateTime expiryDate = DateTime.Parse(values[0], CultureInfo.InvariantCulture);

                            bool isGlobalLicenseExpiry = Convert.ToBoolean(values[1], CultureInfo.InvariantCulture);

                            featureExpiryDateList.Add(new LicAcquisitionExpiryDetails(dictionaryEntry.Key.ToString(), expiryDate, isGlobalLicenseExpiry));
                        }
                    }
                }
                // The out error value is read only after the loop, so when a parse exception
                // occurs it is never read.
                errCode = Convert.ToInt32(licParams[1], CultureInfo.InvariantCulture);
                Logger.LogEntryExit("Exit - GetLicenseExpirationDetails().");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::GetLicenseExpirationDetails() " + ex.Message + ex.StackTrace);
                errCode = 131;
                // Drops any partly filled list, so the caller never receives a partial result on
                // failure.
                if (featureExpiryDateList != null)
                {
                    featureExpiryDateList = null;
                }
                Logger.LogEntryExit("Exit - GetLicenseExpirationDetails().");
                return false;
            }
        }

        // this method is used to add client license information required for releasing all licenses with device
        public bool AddReleaseAllRequestInfo(String device_id_Type, String device_id)
        {
            // Only stores values for ReleaseAllLicenses; nothing is sent to the licensing assembly
            // here.
            Logger.LogEntryExit("Entry - AddReleaseAllRequestInfo().");
            try
            {
                // The type is stored as given, without trimming or validation.
                deviceIdType = device_id_Type;
                if (device_id != null)
                {
                    device_id = device_id.Trim();
                }

                if (!String.IsNullOrEmpty(device_id) && !device_id.EndsWith(".2"))
                {
                    device_id = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", device_id.ToUpperInvariant(), ClientStatusCodes.DeviceIDPlatformInfoDefault);
                }

                // Applies the same suffix rule as AddLicenseRequestInfo, plus a final upper-casing
                // that also covers ids already ending in ".2". For example, " host01.2 " is
                // trimmed, keeps its suffix, and is stored as "HOST01.2".
                device_id = String.IsNullOrEmpty(device_id) ? device_id : device_id.ToUpperInvariant();
                deviceId = device_id;
                Logger.LogEntryExit("Exit - AddReleaseAllRequestInfo().");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::AddReleaseAllRequestInfo() " + ex.Message + ex.StackTrace);
                errCode = (Int32)ClientStatusCodes.LicenseReleaseFailed;
                Logger.LogEntryExit("Exit - AddReleaseAllRequestInfo().");
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the named type with its parameterless constructor and sets one property per
        /// dictionary entry. A missing type or property throws, and the caller's catch turns that
        /// into a failure code.
        /// </summary>
        private static Object InitlizeObjWithReadValues(Assembly assm, String className, Dictionary<string, String> myDictionary)
        {
            Type type = assm.GetType(className);
            object obj = Activator.CreateInstance(type);
            foreach (var entry in myDictionary)
            {
                // Enum types should be converted using System.Enum.Parse method instead of Convert.ChangeType method.
                if (string.Compare(entry.Key, "ConnectionType") == 0)
                {
                    PropertyInfo prop = type.GetProperty("ConnectionType");
                    // Enum.Parse here matches member names case-sensitively, so a value parses
                    // only if the enum has a member spelled exactly that way.
                    prop.SetValue(obj, Enum.Parse(prop.PropertyType, entry.Value));
                }
                else
                {
                    PropertyInfo prop = type.GetProperty(entry.Key);
                    // Other values are converted to the property's declared type, which is looked
                    // up by its name. Type.GetType finds core library types such as System.String
                    // by that name.
                    prop.SetValue(obj, Convert.ChangeType(entry.Value, Type.GetType(prop.PropertyType.ToString())));
                }
            }
            return obj;
        }
        #endregion
        /// <summary>
        /// Selects the source that FetchDeviceId reads; GetDeviceIdentity asks for HostName.
        /// </summary>
        public enum DeviceIdType
        {
            MACAddress = 0,
            HostName = 1
        }

        // Considering there may be multiple network interfaces, the MAC address can vary from network interface to network interface. Hence, HostName is preferred as a unique identifier for device id.
        private static string FetchDeviceId(DeviceIdType deviceIdType)
        {
            // Starts empty, so a value outside both enum members gives an empty id.
            string device_id = string.Empty;
            switch (deviceIdType)
            {
                case DeviceIdType.MACAddress:
                    device_id = GetMACAddress();
                    break;
                case DeviceIdType.HostName:
                    device_id = FetchHostName();
                    break;
            }

            // Upper-cases with the invariant culture. Null or empty results pass through
            // unchanged, and GetMACAddress can return null.
            device_id = string.IsNullOrEmpty(device_id) ? device_id : device_id.ToUpperInvariant();

            return device_id;
        }

        /// <summary>
        /// Tries Dns.GetHostName first and falls back to Environment.MachineName when that fails or
        /// gives an empty name. Each step logs its error and continues, and the outer catch returns
        /// whatever name was found so far.
        /// </summary>
        private static string FetchHostName()
        {
            string hostName = string.Empty;
            try
            {
                try
                {
                    hostName = Dns.GetHostName();
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    Logger.LogTrace("ConnClient::FetchHostName() " + ex.Message + ex.StackTrace);
                }



                try
                {
                    // In a process of trying mulitple device ids if any one of the device id is not up.
                    if (string.IsNullOrEmpty(hostName))
                    {
                        hostName = Environment.MachineName;
                    }
                }
                catch (InvalidOperationException ex)
                {
                    Logger.LogTrace("ConnClient::FetchHostName() " + ex.Message + ex.StackTrace);
                }

                return hostName;
            }
            catch (Exception e)
            {
                Logger.LogTrace("ConnClient::FetchHostName() " + e.Message + e.StackTrace);
                return hostName;
            }

        }

        /// <summary>
        /// Tries three sources in order (network interfaces, WMI, then nbtstat output) and moves on
        /// only while the result is null or empty. An unexpected exception returns null rather than
        /// an empty string.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static string GetMACAddress()
        {
            try
            {
                string macAddress = FetchMACAddressByNetworkInterface();

                // If the MAC Address could not be calculated, attempt to get the MAC Address using OS related methos.
                if (string.IsNullOrEmpty(macAddress))
                {
                    macAddress = FetchMACAddressByWMICalls(Environment.MachineName);
                }

                // If the MAC Address could not be calculated using OS related method (WMI Calls), using another fallback method.
                if (string.IsNullOrEmpty(macAddress))
                {
                    macAddress = FetchHostIdForServerUsingProcess(Environment.MachineName);
                }

                return macAddress;
            }
            catch (Exception e)
            {
                Logger.LogTrace("ConnClient::GetMACAddress() " + e.Message + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the first physical address that formats to a non-empty string, in the order
        /// GetAllNetworkInterfaces lists the interfaces. PhysicalAddress.ToString gives hex digits
        /// without separators, such as 001A2B3C4D5E, and interfaces with an empty address are
        /// skipped.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static string FetchMACAddressByNetworkInterface()
        {
            try
            {
                NetworkInterface[] netInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in netInterfaces)
                {
                    if (ni != null)
                    {
                        PhysicalAddress physicalAddress = ni.GetPhysicalAddress();

                        if (physicalAddress != null && !String.IsNullOrEmpty(physicalAddress.ToString()))
                        {
                            return physicalAddress.ToString();
                        }
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::FetchMACAddressByNetworkInterface() " + ex.Message + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Queries the CIMV2 namespace of the named machine for IP-enabled adapters and takes the
        /// first one's MACAddress with the colons removed, so 00:1A:2B:3C:4D:5E becomes
        /// 001A2B3C4D5E. Only ManagementException is caught here; other exceptions reach the catch
        /// in GetMACAddress.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static string FetchMACAddressByWMICalls(string serverName)
        {
            string macAddress = string.Empty;

            try
            {
                // Builds a path of the form \\machine\ROOT\CIMV2; the doubled backslashes are C#
                // string escapes.
                System.Management.ManagementScope scope = new System.Management.ManagementScope("\\\\" + serverName + "\\ROOT\\CIMV2");

                System.Management.ObjectQuery query = new System.Management.ObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True");


                using (System.Management.ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    foreach (ManagementObject objMOC in searcher.Get())
                    {
                        macAddress = objMOC["MACAddress"].ToString().Replace(":", string.Empty).Trim();
                        break;
                    }
                }

                return macAddress;
            }
            catch (System.Management.ManagementException ex)
            {
                Logger.LogTrace("ConnClient::FetchMACAddressByWMICalls() " + ex.Message + ex.StackTrace);
                return macAddress;
            }
        }

        /// <summary>
        /// Runs nbtstat.exe from the system folder with -a and the machine name, reads standard
        /// output line by line until a line contains MAC ADDRESS, then strips that label and the
        /// dashes.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static string FetchHostIdForServerUsingProcess(string serverName)
        {
            try
            {
                string nbtstatOutput = string.Empty;

                string nbtstatPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "nbtstat.exe");

                ProcessStartInfo p = new ProcessStartInfo();

                p.FileName = nbtstatPath;

                p.RedirectStandardInput = false;
                p.RedirectStandardOutput = true;
                p.Arguments = "-a " + serverName;

                p.UseShellExecute = false;

                //'get out the machine address from net bios stat

                using (Process nbtStat = System.Diagnostics.Process.Start(p))
                {
                    // pos starts at -1 so the loop body always runs; its first pass tests the
                    // empty initial string before any line is read.
                    int pos = -1;
                    while (pos <= -1)
                    {
                        pos = nbtstatOutput.Trim().ToUpper(CultureInfo.InvariantCulture).IndexOf("MAC ADDRESS", 0, StringComparison.OrdinalIgnoreCase);

                        if (pos > -1) { break; }
                        nbtstatOutput = nbtStat.StandardOutput.ReadLine();
                    }
                }

                // For example, the line "MAC Address = 00-1A-2B-3C-4D-5E" is upper-cased, loses
                // "MAC ADDRESS =" and the dashes, and yields 001A2B3C4D5E.
                nbtstatOutput = nbtstatOutput.Trim().ToUpper(CultureInfo.InvariantCulture).Replace("MAC ADDRESS =", string.Empty).Replace("-", string.Empty).Trim();

                return nbtstatOutput;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::FetchHostIdForServerUsingProcess() " + ex.Message + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Searches the given features for one named Name-level-ConnectionType on the given device,
        /// moving up the levels with FetchNextLevel until it finds a match or reaches None. For
        /// Name "Hist", level "level1" and ConnectionType "rconnect" it tries Hist-level1-rconnect,
        /// then Hist-level2-rconnect, then Hist-level3-rconnect, then returns null. The dictionary
        /// must hold both Name and ConnectionType, or the indexer throws.
        /// </summary>
        private static Feature FindMatchingLevelFeature(IEnumerable<Feature> clientAcquiredFeatures, Dictionary<String, String> clientInputParameters, String levelName, string updated_device_id)
        {
            String featureName = string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}", clientInputParameters["Name"], levelName, clientInputParameters["ConnectionType"]);
            // Both comparisons use string.Equals, which is ordinal and case-sensitive, so the
            // device id must match the stored form exactly.
            IEnumerable<Feature> matchingFeature = clientAcquiredFeatures.Where(a => a.FeatureName.Equals(featureName) && a.DeviceID.Equals(updated_device_id));
            if (matchingFeature != null && matchingFeature.Any())
            {
                return matchingFeature.FirstOrDefault();
            }
            // else move to the next level.
            levelName = FetchNextLevel(levelName);
            if (levelName.Equals(ProductLevel.None.ToString()))
            {
                return null;
            }
            return FindMatchingLevelFeature(clientAcquiredFeatures, clientInputParameters, levelName, updated_device_id);
        }

        /// <summary>
        /// Maps a level name to the next one: empty gives level0, level0 gives level1, and so on up
        /// to level3, which gives None. Any unrecognised text, including None itself, also gives
        /// None, which ends the search in FindMatchingLevelFeature.
        /// </summary>
        private static string FetchNextLevel(string requestingProductLevel)
        {
            if (string.IsNullOrEmpty(requestingProductLevel))
            {
                requestingProductLevel = ProductLevel.level0.ToString();
            }
            else if (requestingProductLevel.Equals(ProductLevel.level0.ToString()))
            {
                requestingProductLevel = ProductLevel.level1.ToString();
            }
            else if (requestingProductLevel.Equals(ProductLevel.level1.ToString()))
            {
                requestingProductLevel = ProductLevel.level2.ToString();
            }
            else if (requestingProductLevel.Equals(ProductLevel.level2.ToString()))
            {
                requestingProductLevel = ProductLevel.level3.ToString();
            }
            else if (requestingProductLevel.Equals(ProductLevel.level3.ToString()))
            {
                requestingProductLevel = ProductLevel.None.ToString();
            }
            else
            {
                requestingProductLevel = ProductLevel.None.ToString();
            }
            return requestingProductLevel;
        }

        /// <summary>
        /// Sets one property on the existing inputParams object, converting the text to the
        /// property's type in the same way as InitlizeObjWithReadValues. If no request has been
        /// built yet, it returns false and sets ClientInputParameters as the error code.
        /// </summary>
        private bool AddInputParameterProperty(Assembly assm, string className, string key, string value)
        {
            if (inputParams == null)
            {
                errCode = (Int32)ClientStatusCodes.ClientInputParameters;
                return false;
            }

            Type type = assm.GetType(className);
            PropertyInfo prop = type.GetProperty(key);
            prop.SetValue(inputParams, Convert.ChangeType(value, Type.GetType(prop.PropertyType.ToString())));
            return true;
        }


        // Checks if any checked out license exist against specified execution guid for any other product than specified product.
        public bool IsCheckOutLicenseExists(object deviceId)
        {
            // Passes the device id straight to the reflected IsCheckOutLicenseExists and returns
            // its Boolean. It neither reads nor refreshes the stored feature state, and false
            // alone does not distinguish "none found" from a failure, so errCode must be checked
            // too.
            Logger.LogEntryExit("Entry - IsCheckOutLicenseExists().");
            errCode = 0;
            try
            {
                if (LicAPILoader.LCALLicAPIAssembly == null)
                {
                    errCode = 301;
                    Logger.LogEntryExit("Exit - IsCheckOutLicenseExists().");
                    return false;
                }
                Type clientConnectionType;
                MethodInfo IsCheckOutLicenseExistsMethod;
                object clientConnectionObj;

                LicAPIConnectionUtility.GetLICAPIMethods(out clientConnectionType, out IsCheckOutLicenseExistsMethod, out clientConnectionObj, LicAPILoader.LCALLicAPIAssembly, TYPENAME, "IsCheckOutLicenseExists");
                if (clientConnectionObj == null)
                {
                    errCode = (Int32)ClientStatusCodes.LicAPILoadFailed;
                    Logger.LogEntryExit("Exit - IsCheckOutLicenseExists().");
                    return false;
                }

                Object[] licParams = new Object[1];
                licParams[0] = deviceId;

                Boolean status = (Boolean)IsCheckOutLicenseExistsMethod.Invoke(clientConnectionObj, licParams);

                Logger.LogEntryExit("Exit - IsCheckOutLicenseExists().");
                return status;
            }
            catch (Exception ex)
            {
                Logger.LogTrace("ConnClient::IsCheckOutLicenseExists() " + ex.Message + ex.StackTrace);
                // Exceptions here report LicenseReleaseFailed, the same code the release methods
                // use.
                errCode = (Int32)ClientStatusCodes.LicenseReleaseFailed;
                Logger.LogEntryExit("Exit - IsCheckOutLicenseExists().");
                return false;
            }
        }
    }
}
