#region Using Directives

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// represents an envelope recipients <see cref="Header"/>
  /// </summary>
  public class AddressHeader : Header
  {
    #region Properties

    /// <summary>
    /// Gets the display name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get; private set; }
    /// <summary>
    /// Gets the email address.
    /// </summary>
    /// <value>The email address.</value>
    public string EmailAddress { get; private set; }
    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public AddressType Type { get; private set; }
    #endregion
    #region Constructors

    internal AddressHeader(AddressType type, string name, string value)
      : base(name, value)
    {
      // The header name holds the email address and the value holds the display name.
      this.EmailAddress = name;
      this.DisplayName = value;
      this.Type = type;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Creates the EnvelopeRecipient with the specified type, email address and display name.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="emailAddress">The email address.</param>
    /// <param name="displayName">The display name.</param>
    /// <returns>A EnvelopeRecipient.</returns>
    public static AddressHeader Create(AddressType type, string emailAddress, string displayName)
    {
      // The email address is passed on as the header Name and the display name as its Value.
      return new AddressHeader(type, emailAddress, displayName);  
    }
    #endregion
  }
}
