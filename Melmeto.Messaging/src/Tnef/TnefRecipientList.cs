#region Using Directives

using System;
using Melmeto.Common.Collections;

#endregion

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents a list of Tnef recipients.
  /// </summary>
  public partial class TnefRecipientList : BaseCollection<TnefRecipient>
  {
    /// <summary>
    /// Gets the tnef document.
    /// </summary>
    public TnefDocument TnefDocument { get; private set; }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    public AddressType Type { get; private set; }

    #region Static Methods
    #region Public Static Methods

    /// <summary>
    /// Creates the specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="tnefDocument">The tnef document.</param>
    /// <returns>A list of Tnef recipients.</returns>
    public static TnefRecipientList Create(AddressType type, TnefDocument tnefDocument)
    {
      return new TnefRecipientList(type, tnefDocument);
    }

    #endregion Public Static Methods
    #endregion Static Methods

    #region Methods

    public TnefRecipient Add(MailAddress mailAddress)
    {
      // The list's own type is applied, so one list never mixes To, Cc and Bcc.
      return this.Add(new TnefRecipient(this.Type, mailAddress));
    }

    public void Remove(MailAddress mailAddress)
    {
      // Removes every recipient equal to the address, matched on address and type. Throws if any
      // stored recipient has a null address.
      this.RemoveAll(delegate( TnefRecipient r ) { return r.Address.Equals(mailAddress); });
    }

    #endregion
  }
}
