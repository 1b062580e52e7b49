using System;

namespace LicAPI.LicAPIConnection
{
    /// <summary>
    /// Enum to handle Product Level types. Used internally to convert to respestive licensing core enum type.
    /// </summary>
    public enum ProductLevel
    {
        /// <summary>
        /// None is 5, not 0, so default(ProductLevel) is level0.
        /// </summary>
        level0 = 0,
        level1 = 1,
        level2 = 2,
        level3 = 3,
        group = 4,
        None = 5
    }
}
