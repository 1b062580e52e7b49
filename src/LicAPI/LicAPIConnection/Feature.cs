/*
 * Holds one licensed feature's details as a mutable record: name, version, counts, vendor and
 * component strings, issue, start and expiry dates, and flags for permanence, counting, metering,
 * acquisition and independence. The 23-argument constructor is the only path that insists on a
 * non-empty name; the parameterless constructor and the property setters accept anything. The copy
 * constructor runs its source through PassThroughNonNull for every argument, forwards to the
 * 23-argument constructor, then copies the device id, which that constructor has no parameter for.
 * The public property names are also the keys LicAPIConnectionUtility.ConvertFeatureObjects
 * matches by reflection when it builds Feature objects from another assembly's items.
 */
using System;

namespace LicAPI.LicAPIConnection
{
    /// <summary>
    /// This class is used for storing the feature details
    /// </summary>
    public class Feature
    {
        /// <summary>
        /// Each field is read and written through its same-named property or the constructors, and
        /// none is validated except that the main constructor checks featureName.
        /// </summary>
        private string featureName;
        private string featureVersion;
        private long featureCount;
        private string vendorString;
        private string componentName;
        private DateTime issuedDate;
        private DateTime expirationDate;
        private DateTime licenseExpirationDate;
        /// <summary>
        /// Stored as given; nothing here recomputes it from expirationDate or the current date, so
        /// it only matches the dates if the caller keeps them in step.
        /// </summary>
        private int remainingDays;
        private bool isPermanent;
        private DateTime startDate;
        private string issuer;
        private string serialNumber;
        private long availableAcquisitionCount;
        private bool isUncounted;
        private bool isPerpetual;
        private string notice;
        private bool isMetered;
        private bool isMeteredReusable;
        /// <summary>
        /// Declared before undoIntervalRemaining, but the main constructor takes
        /// undoIntervalRemaining first and meteredUndoInterval second; both are TimeSpan, so
        /// swapped arguments still compile.
        /// </summary>
        private TimeSpan meteredUndoInterval;
        private TimeSpan undoIntervalRemaining;
        private bool isAcquired;
        private bool isIndependent;
        /// <summary>
        /// Not a parameter of the main constructor, so it stays null after that constructor and is
        /// set only through DeviceID or by the copy constructor.
        /// </summary>
        private string deviceId;

        /// <summary>
        /// Leaves every field at its default (null strings, DateTime.MinValue dates, zero counts,
        /// false flags, TimeSpan.Zero intervals) and skips the name check; ConvertFeatureObjects
        /// relies on this public parameterless constructor through Activator.CreateInstance. A
        /// Feature built this way and never given a FeatureName cannot be passed to the copy
        /// constructor, because the forwarded null name fails the check there.
        /// </summary>
        public Feature()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="feature">feature to copy</param>
        public Feature(Feature feature) : this(PassThroughNonNull(feature).featureName,
                                               PassThroughNonNull(feature).featureVersion,
                                               PassThroughNonNull(feature).FeatureCount,
                                               PassThroughNonNull(feature).vendorString,
                                               PassThroughNonNull(feature).componentName,
                                               PassThroughNonNull(feature).issuedDate,
                                               PassThroughNonNull(feature).expirationDate,
                                               PassThroughNonNull(feature).licenseExpirationDate,
                                               PassThroughNonNull(feature).remainingDays,
                                               PassThroughNonNull(feature).isPermanent,
                                               PassThroughNonNull(feature).startDate,
                                               PassThroughNonNull(feature).issuer,
                                               PassThroughNonNull(feature).serialNumber,
                                               PassThroughNonNull(feature).availableAcquisitionCount,
                                               PassThroughNonNull(feature).isUncounted,
                                               PassThroughNonNull(feature).isPerpetual,
                                               PassThroughNonNull(feature).notice,
                                               PassThroughNonNull(feature).isMetered,
                                               PassThroughNonNull(feature).isMeteredReusable,
                                               PassThroughNonNull(feature).undoIntervalRemaining,
                                               PassThroughNonNull(feature).meteredUndoInterval,
                                               PassThroughNonNull(feature).isAcquired,
                                               PassThroughNonNull(feature).isIndependent)
        {
            // By this point feature is known to be non-null: the chained call evaluated
            // PassThroughNonNull first and would have thrown ArgumentNullException before this
            // body runs. The string is assigned by reference, as the other strings are.
            this.deviceId = feature.deviceId;
        }

        /// <summary>
        /// Main constructor: takes 23 values in the order listed and stores each one unchanged;
        /// only the name is checked. Argument order matters because neighbours often share a type,
        /// such as the three DateTime values issuedDate, expirationDate and licenseExpirationDate,
        /// or the run of bools at the end.
        /// </summary>
        public Feature(string featureName, string featureVersion, long featureCount, string vendor, string componentName,
                        DateTime issuedDate, DateTime expirationDate, DateTime licenseExpirationDate, int remainingDays,
                        bool isPermanent, DateTime startDate, string issuer, string serialNumber, long availableAcquisitionCount,
                        bool isUncounted, bool isPerpetual, string notice, bool isMetered, bool isMeteredReusable, TimeSpan undoIntervalRemaining,
                        TimeSpan meteredUndoInterval, bool isAcquired, bool isIndependent)
        {
            // A null or empty name raises ArgumentException before any field is set; a name of
            // spaces such as "  " passes, because IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(featureName))
            {
                throw new ArgumentException(featureName);
            }

            this.featureName = featureName;
            this.featureVersion = featureVersion;
            this.featureCount = featureCount;
            this.vendorString = vendor;
            this.componentName = componentName;
            this.issuedDate = issuedDate;
            this.expirationDate = expirationDate;
            this.licenseExpirationDate = licenseExpirationDate;
            this.remainingDays = remainingDays;
            this.isPermanent = isPermanent;
            this.startDate = startDate;
            this.issuer = issuer;
            this.serialNumber = serialNumber;
            this.availableAcquisitionCount = availableAcquisitionCount;
            this.isUncounted = isUncounted;
            this.isPerpetual = isPerpetual;
            this.notice = notice;
            this.isMetered = isMetered;
            this.isMeteredReusable = isMeteredReusable;
            this.undoIntervalRemaining = undoIntervalRemaining;
            this.meteredUndoInterval = meteredUndoInterval;
            this.isAcquired = isAcquired;
            this.isIndependent = isIndependent;
            this.componentName = componentName;
        }

        /// <summary>
        /// feature name
        /// </summary>
        public string FeatureName { get => featureName; set => featureName = value; }

        /// <summary>
        /// feature version
        /// </summary>
        public string FeatureVersion { get => featureVersion; set => featureVersion = value; }

        /// <summary>
        /// number of feature
        /// </summary>
        public long FeatureCount { get => featureCount; set => featureCount = value; }

        /// <summary>
        /// Vendorstring information
        /// </summary>
        public string VendorString { get => vendorString; set => vendorString = value; }

        /// <summary>
        /// component name
        /// </summary>
        public string ComponentName { get => componentName; set => componentName = value; }

        /// <summary>
        /// Issued date
        /// </summary>
        public DateTime IssuedDate { get => issuedDate; set => issuedDate = value; }

        /// <summary>
        /// Expiration date
        /// </summary>
        public DateTime ExpirationDate { get => expirationDate; set => expirationDate = value; }

        /// <summary>
        /// license Expiration date
        /// </summary>
        public DateTime LicenseExpirationDate { get => licenseExpirationDate; set => licenseExpirationDate = value; }

        /// <summary>
        /// Remaining days for license to get expire
        /// </summary>
        public int RemainingDays { get => remainingDays; set => remainingDays = value; }

        /// <summary>
        /// Is its permanent license
        /// </summary>
        public bool IsPermanent { get => isPermanent; set => isPermanent = value; }

        /// <summary>
        /// Start date
        /// </summary>
        public DateTime StartDate { get => startDate; set => startDate = value; }

        /// <summary>
        /// Issuer
        /// </summary>
        public string Issuer { get => issuer; set => issuer = value; }

        /// <summary>
        /// Serial number
        /// </summary>
        public string SerialNumber { get => serialNumber; set => serialNumber = value; }

        /// <summary>
        /// Maximum available count of feature license
        /// </summary>
        public long AvailableAcquisitionCount { get => availableAcquisitionCount; set => availableAcquisitionCount = value; }

        /// <summary>
        /// Is feature uncounted
        /// </summary>
        public bool IsUncounted { get => isUncounted; set => isUncounted = value; }

        /// <summary>
        /// Is feature perpetual
        /// </summary>
        public bool IsPerpetual { get => isPerpetual; set => isPerpetual = value; }

        /// <summary>
        /// Notice
        /// </summary>
        public string Notice { get => notice; set => notice = value; }

        /// <summary>
        /// Is feature metered
        /// </summary>
        public bool IsMetered { get => isMetered; set => isMetered = value; }

        /// <summary>
        /// Is feature Meter reusable
        /// </summary>
        public bool IsMeteredReusable { get => isMeteredReusable; set => isMeteredReusable = value; }

        /// <summary>
        /// Undo Interval Remaining
        /// </summary>
        public TimeSpan UndoIntervalRemaining { get => undoIntervalRemaining; set => undoIntervalRemaining = value; }

        /// <summary>
        /// Metered Undo Interval
        /// </summary>
        public TimeSpan MeteredUndoInterval { get => meteredUndoInterval; set => meteredUndoInterval = value; }

        /// <summary>
        /// status to confirm whether feature got acquired
        /// </summary>
        public bool IsAcquired { get => isAcquired; set => isAcquired = value; }

        /// <summary>
        /// status whether feature is available to acquire independently
        /// </summary>
        public bool IsIndependent { get => isIndependent; set => isIndependent = value; }

        /// <summary>
        /// Device id of this license.
        /// </summary>
        public string DeviceID { get => deviceId; set => deviceId = value; }

        /// <summary>
        /// This method will check for null objects
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private static Feature PassThroughNonNull(Feature featureDetails)
        {
            // Used inside the copy constructor's argument list, where no statement can run before
            // the chained constructor, so the null test has to be an expression that returns its
            // input. For a null source the first of the 23 calls throws; otherwise each call
            // returns the same reference.
            if (featureDetails == null)
            {
                throw new ArgumentNullException(nameof(featureDetails), "Can not be null");
            }
            return featureDetails;
        }
    }
}
