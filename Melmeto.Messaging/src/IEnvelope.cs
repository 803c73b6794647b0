#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents the API available on a mail message within an exchange transport agent.
  /// </summary>
  public interface IEnvelope
  {
    #region Properties

    /// <summary>
    /// Gets the recipients.
    /// </summary>
    /// <value>The recipients.</value>
    MailUserList Recipients { get; }

    /// <summary>
    /// Gets or sets the sender.
    /// </summary>
    /// <value>The sender.</value>
    MailUser Sender { get; set; }

    /// <summary>
    /// Gets the date time received.
    /// </summary>
    /// <value>The date time received.</value>
    DateTime DateTimeReceived { get; }

    /// <summary>
    /// Gets or sets the delivery priority of the message.
    /// </summary>
    /// <value>The delivery priority of the message.</value>
    Priority DeliveryPriority { get; set; }

    /// <summary>
    /// Gets or sets the type of the Dsn format requested.
    /// </summary>
    /// <value>The type of the Dsn format requested.</value>
    DsnFormatRequested DsnFormatRequested { get; set; }

    /// <summary>
    /// Gets or sets the envelope id.
    /// </summary>
    /// <value>The envelope id.</value>
    string EnvelopeId { get; set; }

    /// <summary>
    /// Gets the inbound delivery method.
    /// </summary>
    /// <value>The inbound delivery method.</value>
    DeliveryMethod InboundDeliveryMethod { get; }

    /// <summary>
    /// Gets the length of the MIME stream.
    /// </summary>
    /// <value>The length of the MIME stream.</value>
    long MimeStreamLength { get; }

    /// <summary>
    /// Gets or sets the original authenticator.
    /// </summary>
    /// <value>The original authenticator.</value>
    string OriginalAuthenticator { get; set; }

    /// <summary>
    /// Gets the originating domain.
    /// </summary>
    /// <value>The originating domain.</value>
    string OriginatingDomain { get; }

    /// <summary>
    /// Gets the properties.
    /// </summary>
    /// <value>The properties.</value>
    IDictionary<string, object> Properties { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is wrapped.
    /// </summary>
    /// <value><c>true</c> if this instance is wrapped; otherwise, <c>false</c>.</value>
    bool Wrapped { get; set; }

    /// <summary>
    /// Gets or sets the wrapper id.
    /// </summary>
    /// <value>The wrapper id.</value>
    Guid WrapperId { get; set; }

    /// <summary>
    /// Paired with Wrapped and WrapperId; IManageTransport.Wrap takes the same body text and id.
    /// </summary>
    string WrapBody { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Gets the message.
    /// </summary>
    IMessage Message { get; }

    /// <summary>
    /// Writes the stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    void WriteTo(Stream stream);
    #endregion Methods
  }
}
