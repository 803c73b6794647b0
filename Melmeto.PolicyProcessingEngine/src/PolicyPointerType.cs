namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Signifies the location of one <see cref="Policy"/> relative to another for the
    /// sake of internal Policy Processing Engine business logic.
    /// </summary>
    public enum PolicyPointerType
    {
        /// <summary>Processing ends</summary>
        End = 0x02,
        /// <summary>Processing continues with the first policy of the next capability</summary>
        FirstPolicyOfNextCapability = 0x01,
        /// <summary>Processing continues with the next policy within the capability</summary>
        NextPolicyOfThisCapability = 0x00,
        /// <summary>Processing continues with a specific policy</summary>
        SpecificPolicy = 0x03,
    }
}
