// Stand-in for the licensing assembly's server-side types. The licence server it would talk to
// can't be had here, so it always refuses: it grants no feature to anyone, and so holds nothing.
using System.Collections;

namespace LicAPI.LicAPI
{
    /// <summary>
    /// A feature as a product requests or releases it.
    /// </summary>
    public class Feature
    {
        public string FeatureName { get; set; }

        public long FeatureCount { get; set; }

        public string FeatureVersion { get; set; }
    }

    /// <summary>
    /// The product a request is made for.
    /// </summary>
    public class ProductInputParameters
    {
        public string Name { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// Feature licences for a product; every request is refused.
    /// </summary>
    public class ProductLicense
    {
        /// <summary>
        /// Error code of a refusal: no licenses.
        /// </summary>
        internal const int NOLICENSES = 101;

        public Hashtable AcquireLicense(ProductInputParameters product, IEnumerable features, out int errorCode)
        {
            errorCode = NOLICENSES;
            return ForEachFeature(features, false);
        }

        public Hashtable AcquireLicenseByDeviceId(ProductInputParameters product, IEnumerable features, string deviceId, out int errorCode)
        {
            errorCode = NOLICENSES;
            return ForEachFeature(features, false);
        }

        public Hashtable GetFeatureCount(ProductInputParameters product, IEnumerable features, out int errorCode)
        {
            errorCode = 0;
            return ForEachFeature(features, 0L);
        }

        public Hashtable GetLicensePropertyList(out int errorCode)
        {
            errorCode = NOLICENSES;
            return null;
        }

        public Hashtable GetLicenseStatus(out int errorCode)
        {
            errorCode = NOLICENSES;
            return null;
        }

        public Hashtable GetLicenseExpiryDetails(out int errorCode)
        {
            errorCode = NOLICENSES;
            return null;
        }

        public bool ReleaseLicense(ProductInputParameters product, IEnumerable features, out int errorCode)
        {
            errorCode = NOLICENSES;
            return false;
        }

        public bool ReleaseAllLicenses(out int errorCode)
        {
            errorCode = NOLICENSES;
            return true;
        }

        /// <summary>
        /// Gives the report of what was released: nothing is ever held, so it is empty.
        /// </summary>
        public string ReleaseAllNodeLicenses()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gives each requested feature name with the same answer.
        /// </summary>
        private static Hashtable ForEachFeature(IEnumerable features, object answer)
        {
            Hashtable result = new Hashtable();
            foreach (Feature feature in features)
            {
                result[feature.FeatureName] = answer;
            }

            return result;
        }
    }
}
