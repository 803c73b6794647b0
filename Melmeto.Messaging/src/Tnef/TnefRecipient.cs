#region Using Directives

using System;

#endregion

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents a Tnef recipient.
  /// </summary>
  public class TnefRecipient
  {
    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    /// <value>The type.</value>
    public AddressType Type { get; private set; }

    /// <summary>
    /// Gets the mail address.
    /// </summary>
    /// <value>The mail address.</value>
    public MailAddress Address { get; private set; }

    internal TnefRecipient(AddressType type, MailAddress mailAddress)
    {
      // The address is stored by reference, not cloned.
      this.Type = type;
      this.Address = mailAddress;
    }

    /// <summary>
    /// Creates the specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="mailAddress">The mail address.</param>
    public static TnefRecipient Create(AddressType type, MailAddress mailAddress)
    {
      return new TnefRecipient(type, mailAddress);
    }
  }
}
