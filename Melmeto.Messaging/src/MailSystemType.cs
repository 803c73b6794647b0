#region Using Directives

using Melmeto.Common;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies the mail system an address belongs to. The description is the address type
  /// written with the address and looked up in the directory.
  /// </summary>
  public enum MailSystemType
  {
    /// <summary>
    /// SMTP address.
    /// </summary>
    [EnumDescription("SMTP")]
    SMTP = 0,

    /// <summary>
    /// X.400 address.
    /// </summary>
    [EnumDescription("X400")]
    X400 = 1,

    /// <summary>
    /// The name other versions gave <see cref="SMTP"/>.
    /// </summary>
    [EnumDescription("SMTP")]
    Smtp = SMTP
  }
}
