namespace LicAPIConnection
{
    /// <summary>
    /// Factory class for creating License server info object
    /// </summary>
   public static class LicenseServerInfoFactory
   {
        /// <summary>
        /// Lock object for ensuring thread safe calls
        /// </summary>
        private static readonly object LockObj = new object();

        /// <summary>
        /// Function for creating License server info object
        /// </summary>
        public static ILicenseServerInfo CreateInstance()
        {
            // The lock guards only the construction; each call still returns a new object with its
            // own error code.
            lock (LockObj)
            {
                return new ConnLicenseServerInfo();
            }
        }
   }
}
