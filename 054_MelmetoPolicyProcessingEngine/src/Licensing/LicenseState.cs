namespace Melmeto.Licensing
{
    /// <summary>
    /// State of a licensed capability, or of one limitation. The callers of three code generations
    /// use different names: OK/FreeTrial/NHSDataset/Expired/PendingVersion/Missing/Invalid (the
    /// engine), Valid/InvalidVersion/NotFound/Expiring (connectors), VersionMismatch/Unlicensed/
    /// AboutToExpire (capabilities), Warning/Error (limitation status), InTrial/TemporaryLicense.
    /// License.GetCapabilityState and License.GetLimitationStatus return the engine's names and
    /// Warning/Error.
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
        Valid,
        VersionMismatch,
        Unlicensed,
        AboutToExpire,
        InvalidVersion,
        NotFound,
        Expiring,
        InTrial,
        TemporaryLicense
    }
}
