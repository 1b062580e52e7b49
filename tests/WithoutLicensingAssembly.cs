using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using LicAPIConnection;

namespace LicAPI.Tests
{
    /// <summary>
    /// Loads a fresh copy of LicAPI.dll from a folder with no licensing assembly beside it, as a
    /// product runs when that assembly is missing.
    /// </summary>
    internal static class WithoutLicensingAssembly
    {
        /// <summary>
        /// Calls CreateInstance on the named factory of that copy.
        /// </summary>
        internal static dynamic Create(string factoryTypeName)
        {
            string library = Path.Combine(Directory.CreateTempSubdirectory().FullName, "LicAPI.dll");
            File.Copy(typeof(LicenseServerInfoFactory).Assembly.Location, library);
            Assembly copy = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(library);
            return copy.GetType(factoryTypeName).GetMethod("CreateInstance").Invoke(null, null);
        }
    }
}
