#region Using Directives

using System;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies the type of address.
  /// </summary>
  [Flags]
  public enum AddressType
	{
    /// <summary>
    /// No address type.
    /// </summary>
    None = 0, 

    /// <summary>
    /// To address.
    /// </summary>
    To = 1, 

    /// <summary>
    /// Cc address.
    /// </summary>
    Cc = 2, 

    /// <summary>
    /// Bcc address.
    /// </summary>
    Bcc = 4,

    /// <summary>
    /// Reply-to address.
    /// </summary>
    ReplyTo = 8,

    /// <summary>
    /// To or Cc address.
    /// </summary>
    ToOrCc = To | Cc,

    // The names other versions gave these types, which callers still use.
    TO = To,
    CC = Cc
  }
}
