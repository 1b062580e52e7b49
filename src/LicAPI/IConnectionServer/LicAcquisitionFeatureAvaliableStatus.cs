namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// A class that contains the information about feature availability
    /// </summary>
    public class LicAcquisitionFeatureAvaliableStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicAcquisitionFeatureAvaliableStatus"/> class
        /// </summary>
        /// <param name="featureName">The feature name</param>
        /// <param name="count">The count</param>
        public LicAcquisitionFeatureAvaliableStatus(string featureName, long count)
        {
            // Name and count are stored unchecked; a null name or a zero or negative count is kept
            // as passed.
            this.FeatureName = featureName;
            // Count is a long, so values beyond the int range are held without overflow.
            this.Count = count;
        }

        /// <summary>
        /// Gets or sets the feature name
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets the count
        /// </summary>
        public long Count { get; set; }
    }
}
