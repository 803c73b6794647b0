namespace Melmeto.Licensing
{
    /// <summary>
    /// State of a licensed capability, or of one limitation. Three code generations name the same states
    /// differently; those names are the same values here: Valid is OK, InTrial is FreeTrial, VersionMismatch and
    /// InvalidVersion are PendingVersion (a newer version installed than licensed), Unlicensed and NotFound are
    /// Invalid (no SKU names the capability). License.GetCapabilityState returns OK, FreeTrial, PendingVersion,
    /// Expired or Invalid (LicenseConfiguration adds Missing); License.GetLimitationStatus returns OK, Warning or
    /// Error. AboutToExpire, Expiring, TemporaryLicense and NHSDataset are named by callers but never given here.
    /// </summary>
    public enum LicenseState
    {
        OK,
        Missing,
        Invalid,
        Expired,
        PendingVersion,
        FreeTrial,
        NHSDataset,
        Warning,
        Error,
        AboutToExpire,
        Expiring,
        TemporaryLicense,
        Valid = OK,
        InTrial = FreeTrial,
        VersionMismatch = PendingVersion,
        InvalidVersion = PendingVersion,
        Unlicensed = Invalid,
        NotFound = Invalid
    }
}
