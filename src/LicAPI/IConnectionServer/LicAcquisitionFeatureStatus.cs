namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// A class that contains the feature availability status information
    /// </summary>
    public class LicAcquisitionFeatureStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicAcquisitionFeatureStatus"/> class
        /// </summary>
        /// <param name="featureName">The feature name</param>
        /// <param name="status">The status of the feature</param>
        public LicAcquisitionFeatureStatus(string featureName, bool status)
        {
            // Name and status are stored unchecked; a null feature name is kept as passed.
            this.FeatureName = featureName;
            // Status is a plain bool, so it holds only yes or no with no third state.
            this.Status = status;
        }

        /// <summary>
        /// Gets or sets the feature name
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public bool Status { get; set; }
    }
}
