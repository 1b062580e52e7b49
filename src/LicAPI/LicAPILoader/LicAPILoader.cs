using System;
using System.IO;
using System.Reflection;
using ArchestrA.Diagnostics;
using LicAPIConnection;

namespace LicAPI.LicAPILoader
{
    /// <summary>
    /// Loads the separately shipped licensing assembly that the connection classes call by
    /// reflection.
    /// </summary>
    internal static class LicAPILoader
    {
        /// <summary>
        /// File name of the licensing assembly, looked up beside this assembly.
        /// </summary>
        private const string LICAPIASSEMBLYFILE = "LCALLicAPI.dll";

        /// <summary>
        /// The licensing assembly, loaded once; null when its file is missing or fails to load.
        /// </summary>
        internal static readonly Assembly LCALLicAPIAssembly = LoadLicAPIAssembly();

        /// <summary>
        /// Loads the licensing assembly from the folder of this assembly.
        /// </summary>
        /// <returns>The loaded assembly, or null on failure.</returns>
        private static Assembly LoadLicAPIAssembly()
        {
            try
            {
                return Assembly.LoadFrom(Path.Combine(
                    Path.GetDirectoryName(typeof(LicAPILoader).Assembly.Location),
                    LICAPIASSEMBLYFILE));
            }
            catch (Exception ex)
            {
                Logger.LogTrace(
                    Resources.FailedToLoadLicaAPIAssembly + " " + ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}
