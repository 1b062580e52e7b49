namespace LicAPIConnection
{
    /// <summary>
    /// Primary and backup license server status
    /// </summary>
    public class LicenseServeStatus
    {
       /// <summary>
       /// Both fields are plain public fields, so callers may change a returned status object
       /// freely.
       /// </summary>
       public LicenseServerAvailabilityStatus PrimaryLsStatus;
       public LicenseServerAvailabilityStatus BackupLsStatus;
    } 
}
