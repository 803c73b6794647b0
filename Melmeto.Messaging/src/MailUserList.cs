#region Using Directives

using System;
using Melmeto.Common.Collections;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents a list of mail users.
  /// </summary>
  public class MailUserList : BaseCollection<MailUser>
  {
    #region Properties

    /// <summary>
    /// Gets the address type.
    /// </summary>
    public AddressType AddressType { get; set; }

    #endregion Properties

    #region Private Fields

    /// <summary>
    /// Stores the message.
    /// </summary>
    private readonly IMessage Message;
    /// <summary>
    /// Stores the envelope.
    /// </summary>
    private readonly IEnvelope Envelope;

    #endregion Private Fields

    #region Constructors

    #region Internal Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MailUserList"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    internal MailUserList(IMessage message)
    {
      this.Message = message;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MailUserList"/> class.
    /// </summary>
    /// <param name="envelope">The envelope.</param>
    internal MailUserList(IEnvelope envelope)
    {
      this.Envelope = envelope;
    }

    #endregion Internal Constructors

    #endregion Constructors

    #region Static Methods

    #region Public Static Methods

    /// <summary>
    /// Creates the specified message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns>A list of mail users.</returns>
    public static MailUserList Create(IMessage message)
    {
      return new MailUserList(message);
    }

    /// <summary>
    /// Creates the specified envelope.
    /// </summary>
    /// <param name="envelope">The envelope.</param>
    /// <returns>A list of mail users.</returns>
    public static MailUserList Create(IEnvelope envelope)
    {
      return new MailUserList(envelope);
    }

    #endregion Public Static Methods

    #endregion Static Methods

    #region Methods

    #region Public Methods

    /// <summary>
    /// Adds the specified address.
    /// </summary>
    /// <param name="address">The mail address.</param>
    /// <returns>A mail user.</returns>
    public MailUser Add(MailAddress address)
    {
      // Wraps the address in a new unresolved user. Duplicates are not checked.
      return this.Add(MailUser.Create(address));
    }

    /// <summary>
    /// Finds the specified mail address.
    /// </summary>
    /// <param name="address">The mail address.</param>
    /// <returns>A mail user.</returns>
    public MailUser Find(MailAddress address)
    {
      // Returns the first match only. Throws if any listed user has a null address.
      return this.FindFirst(user => user.MailAddress.Equals(address));
    }

    /// <summary>
    /// Removes the specified mail address.
    /// </summary>
    /// <param name="address">The mail address.</param>
    /// <returns>A mail user.</returns>
    public MailUser Remove(MailAddress address)
    {
      MailUser user = this.Find(address);

      if (user == null)
      {
        return null;
      }

      // Removes just the first matching user; later duplicates stay in the list.
      this.Remove(user);
      return user;
    }

    /// <summary>
    /// Converts the value of this instance to its equivalent string representation.
    /// </summary>
    /// <returns>A string separated by semicolons.</returns>
    public string ToCanonicalString()
    {
      return this.ToString("; ");
    }

    #endregion Public Methods

    #endregion Methods

    #region IManagedCollection Members

    /// <summary>
    /// Gets the underlying managing object, if one exists.
    /// </summary>
    public object Container
    {
      // Each constructor sets only one owner, so the envelope wins when present and otherwise the
      // message is returned.
      get { return (this.Envelope as object) ?? this.Message; }
    }

    #endregion IManagedCollection Members
  }
}
