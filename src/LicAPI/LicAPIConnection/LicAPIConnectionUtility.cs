/*
 * Bridges to license types loaded by reflection from another assembly. GetLICAPIMethods resolves a
 * type and public method by name and supplies an instance to call them on, reusing one lazily
 * created instance for each of the two connection type names under a shared lock.
 * ConvertFeatureObjects turns a list returned by such a call into Feature objects by copying
 * same-named properties, and IsInValidFeatureVersion checks that a version string parses as a
 * number. Failures are logged and reported as null results rather than thrown.
 */
using ArchestrA.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace LicAPI.LicAPIConnection
{
    public class LicAPIConnectionUtility
    {
        /// <summary>
        /// The two type names that get a cached, shared instance in GetLICAPIMethods; the
        /// comparison there is exact and case-sensitive.
        /// </summary>
        private const string CLIENTCONNECTION = "LicAPI.LicAPI.ClientConnection";
        private const string SERVERCONNECTION = "LicAPI.LicAPI.ProductLicense";

        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Each cached instance pairs with a flag set once creation returns non-null; nothing in
        /// this class clears either, so the first instance serves every later call for that type
        /// name.
        /// </summary>
        private static object productLicenseInstance = null;
        private static bool isProductLicenseInstanceCreated = false;

        private static object clientLicenseInstance = null;
        private static bool isClientLicenseInstanceCreated = false;

        /// <summary>
        /// This method will convert the passed feature objects to Feature
        /// </summary>
        internal static List<Feature> ConvertFeatureObjects(object acquiredFeatureList)
        {
            try
            {
                List<Feature> feature = new List<Feature>();

                IList enumerable = null;
                if (acquiredFeatureList is System.Collections.IEnumerable)
                {
                    enumerable = (System.Collections.IList)acquiredFeatureList;
                }

                // Non-enumerable input, null or an empty list all yield null rather than an empty
                // list. An enumerable that is not an IList fails the cast above with
                // InvalidCastException, which the catch below also turns into a logged null.
                if (enumerable == null || enumerable.Count == 0)
                {
                    return null;
                }

                //Get the Feature details property datatypes
                Type featuretype = Assembly.GetExecutingAssembly().GetType("LicAPI.LicAPIConnection.Feature");
                PropertyInfo[] featureProperties = featuretype.GetProperties();

                //Create Features
                foreach (object item in enumerable)
                {
                    var targetFeature = Activator.CreateInstance(featuretype);

                    // Copies by name only: a source property named FeatureName fills
                    // Feature.FeatureName, a source property with no Feature counterpart is
                    // ignored, and Feature properties the source lacks keep their defaults. The
                    // match is case-sensitive. A null item, an unreadable value or a value that
                    // does not fit the target type throws, ending the whole conversion with null
                    // and discarding items already converted.
                    foreach (PropertyInfo propertyInfo in item.GetType().GetProperties())
                    {
                        //compare only if properies name are matching
                        foreach (PropertyInfo featurePropertyInfo in featureProperties)
                        {
                            if (string.Compare(propertyInfo.Name, featurePropertyInfo.Name) == 0)
                            {
                                var value = propertyInfo.GetValue(item);
                                featurePropertyInfo.SetValue(targetFeature, value);
                                break;
                            }
                        }
                    }

                    feature.Add(targetFeature as Feature);
                }

                return feature;
            }
            catch (InvalidCastException e) { Logger.LogTrace($"LicAPIConnectionUtility::ConvertFeatureObjects() {e.Message}{e.StackTrace}"); }
            catch (FormatException e) { Logger.LogTrace($"LicAPIConnectionUtility::ConvertFeatureObjects() {e.Message}{e.StackTrace}"); }
            catch (Exception e) { Logger.LogTrace($"LicAPIConnectionUtility::ConvertFeatureObjects() {e.Message}{e.StackTrace}"); }

            return null;
        }

        //log custom errors into file.
        internal static void LogCustomMessages(string message) => Logger.LogCustomMessages(message);

        //log custom info messages into file.
        internal static void LogCustomInfoMessages(string message) => Logger.LogCustomInfoMessages(message);

        /// <summary>
        /// Check whether feature version is a valid double number
        /// </summary>
        internal static bool IsInValidFeatureVersion(string featureVersion)
        {
            try
            {
                double result;
                // Returns false when the text parses, so true means invalid: "12.5" gives false,
                // while "abc" or null gives true. Invariant culture keeps '.' as the decimal point
                // whatever the machine's settings.
                if (double.TryParse(featureVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    return false;
                }
            }
            catch (InvalidCastException e) { LogCustomMessages($"LicAPIConnectionUtility::ConvertFeatureObjects() {e.Message}{e.StackTrace}"); }
            catch (FormatException e) { LogCustomMessages($"LicAPIConnectionUtility::ConvertFeatureObjects() {e.Message}{e.StackTrace}"); }
            return true;
        }


        /// <summary>
        /// Get the productlicense type and method informations
        /// </summary>
        internal static void GetLICAPIMethods(out Type productLicenseType, out MethodInfo methodInfo, out object classInstance,
            Assembly assm, string typeName, string methodName)
        {
            lock (SyncRoot)
            {
                // Cleared first so that a failure below leaves the outputs null; callers treat a
                // null classInstance as failure. An exception after the type lookup can still
                // leave productLicenseType set.
                productLicenseType = null;
                methodInfo = null;
                classInstance = null;

                try
                {
                    // GetType returns null for an unknown name, the next line then throws, and the
                    // catch logs it with the outputs still null.
                    productLicenseType = assm.GetType(typeName);
                    productLicenseType.GetMember(methodName, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
                    methodInfo = productLicenseType.GetMethod(methodName);

                    // The two connection type names share one instance each; any other type
                    // gets a new instance on every call.
                    if (typeName == SERVERCONNECTION)
                    {
                        // Runs under SyncRoot, so concurrent first calls create one instance, not
                        // two. If creation throws, both stay unset and the next call tries again.
                        if (!isProductLicenseInstanceCreated && productLicenseInstance == null)
                        {
                            productLicenseInstance = Activator.CreateInstance(productLicenseType);
                            if (productLicenseInstance != null) isProductLicenseInstanceCreated = true;
                        }

                        classInstance = productLicenseInstance;
                    }
                    else if (typeName == CLIENTCONNECTION)
                    {
                        if (!isClientLicenseInstanceCreated && clientLicenseInstance == null)
                        {
                            clientLicenseInstance = Activator.CreateInstance(productLicenseType);
                            if (clientLicenseInstance != null) isClientLicenseInstanceCreated = true;
                        }

                        classInstance = clientLicenseInstance;
                    }
                    else
                    {
                        classInstance = Activator.CreateInstance(productLicenseType);
                    }
                }
                catch (Exception ex) { Logger.LogTrace($"LicAPIConnectionUtility::GetLICAPIMethods() {ex.Message}{ex.StackTrace}"); }
            }
        }
    }
}
