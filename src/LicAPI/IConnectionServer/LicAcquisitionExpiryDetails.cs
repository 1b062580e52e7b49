namespace LicAPI.IConnectionServer
{
    using System;

    /// <summary>
    /// A class to contain the expiry information
    /// </summary>
    public class LicAcquisitionExpiryDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicAcquisitionExpiryDetails"/> class
        /// </summary>
        /// <param name="componentName">The component name</param>
        /// <param name="expirationDate">The expiration date</param>
        /// <param name="isPermanent">This will state whether the license is permanent or not</param>
        public LicAcquisitionExpiryDetails(
            string componentName,
            DateTime expirationDate,
            bool isPermanent)
        {
            // Values are stored as given; a null component name is kept rather than rejected.
            this.ComponentName = componentName;
            // DateTime is a value type, so this copy cannot be changed through the caller's
            // variable.
            this.ExpirationDate = expirationDate;
            // IsPermanent has a private setter, so this constructor is the only place it is set;
            // the date stays settable after construction.
            this.IsPermanent = isPermanent;
        }

        /// <summary>
        /// Gets or sets the name of the component
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// Gets or sets the expiration date
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether its a permanent license or not
        /// </summary>
        public bool IsPermanent { get; private set; }
    }
}
