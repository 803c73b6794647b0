/*
 * Enumerates SAM account type codes, holding only a zero default and a Trust value.
 */
namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// See https://msdn.microsoft.com/en-us/library/ms679637.aspx
    /// </summary>
    public enum SamAccountType
    {
        None = 0,
        Trust = 0x30000002,
    }
}
