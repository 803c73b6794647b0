namespace Melmeto.IdentityManager.Core
{
    /// <summary>
    /// The registry hives whose Email Alias Manager keys are looked for (Utilities.LogPresenceOfSubKey).
    /// </summary>
    public enum BaseKeyType
    {
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE
    }
}
