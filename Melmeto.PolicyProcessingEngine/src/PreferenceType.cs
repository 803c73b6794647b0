namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// User interface preferences are divided into these categories.
    /// </summary>
    public enum PreferenceType
    {
        /// <summary>Shared between all instances of the Policy Processing Engine</summary>
        Global = 0x00,
        /// <summary>Shared between all users of the machine</summary>
        Machine = 0x01,
        /// <summary>Personal user account settings</summary>
        User = 0x02
    };
}
