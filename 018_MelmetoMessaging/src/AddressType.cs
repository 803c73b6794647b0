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
    Bcc = 4
  }
}
