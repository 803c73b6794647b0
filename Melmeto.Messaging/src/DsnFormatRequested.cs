namespace Melmeto.Messaging
{
  /// <summary>
  /// Describes the type Dsn the outlook client wants after a message recipient is looked up.
  /// </summary>
  public enum DsnFormatRequested
	{
    /// <summary>
    /// Gets the full original message.
    /// </summary>
    Full = 0,
    /// <summary>
    /// Gets the sent message headers.
    /// </summary>
    Headers = 1,
    /// <summary>
    /// No format was specified.
    /// </summary>
    NotSpecified = 2,

    /// <summary>
    /// Delivery status for all addresses.
    /// </summary>
    AllAddresses = 3,

    // The names other versions gave these formats, which callers still use.
    Supported = Full,
    Required = Headers,
    Simple = NotSpecified
  }
}
