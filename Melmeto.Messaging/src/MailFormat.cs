namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies how a message is encoded.
  /// </summary>
  public enum MailFormat
  {
    /// <summary>
    /// Internet (MIME) message.
    /// </summary>
    Mime = 0,

    /// <summary>
    /// MIME message carrying a TNEF part.
    /// </summary>
    Tnef = 1,

    /// <summary>
    /// Uuencoded message.
    /// </summary>
    UuEncode = 2,

    /// <summary>
    /// The name other versions gave <see cref="Mime"/>.
    /// </summary>
    Internet = Mime
  }
}
