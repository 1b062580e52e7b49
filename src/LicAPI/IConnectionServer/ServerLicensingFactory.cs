namespace LicAPI.IConnectionServer
{
    /// <summary>
    /// A factory class to create and return an instance of IServerLicensing
    /// </summary>
    public static class ServerLicensingFactory
    {
        /// <summary>
        /// All threads serialize first-time creation on this lock, so only one ConnServer is ever
        /// constructed.
        /// </summary>
        private static readonly object LockObj = new object();
        /// <summary>
        /// Volatile so a thread reading outside the lock sees the fully constructed instance, not a
        /// half-published reference.
        /// </summary>
        private static volatile IServerLicensing serverLicensingObj = null;

        /// <summary>
        /// Creates an instance of IServerLicensing
        /// </summary>
        /// <returns>returns the instance of IServerLicensing interface</returns>
        public static IServerLicensing CreateInstance()
        {
            if (serverLicensingObj == null)
            {
                lock (LockObj)
                {
                    // Checked again under the lock because another thread may have created the
                    // instance after the first check.
                    if (serverLicensingObj == null)
                    {
                        serverLicensingObj = new ConnServer();
                    }
                }
            }
            return serverLicensingObj;
        }
    }
}
