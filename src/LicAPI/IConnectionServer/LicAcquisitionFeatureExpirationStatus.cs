namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// A class to contain the feature expiration information
    /// </summary>
    public class LicAcquisitionFeatureExpirationStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicAcquisitionFeatureExpirationStatus"/> class
        /// </summary>
        /// <param name="featureName">The feature name</param>
        /// <param name="status">The status of the feature</param>
        public LicAcquisitionFeatureExpirationStatus(string featureName, string status)
        {
            // Both values are stored unchecked; the status is free text, and null or empty is kept
            // as passed.
            this.FeatureName = featureName;
            // Status stays a string here, unlike the bool status of LicAcquisitionFeatureStatus.
            this.Status = status;
        }

        /// <summary>
        /// Gets or sets the feature name
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public string Status { get; set; }
    }
}
