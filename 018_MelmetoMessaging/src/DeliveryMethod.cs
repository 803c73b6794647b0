#region Using Directives



#endregion


namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies the delivery method used to submit the message to the transport service.
  /// </summary>
  public enum DeliveryMethod
  {
    /// <summary>
    /// Saved as a file and placed in the pickup directory.
    /// </summary>
    File = 0,
    /// <summary>
    /// Written back to the mailbox.
    /// </summary>
    Maibox = 1,
    /// <summary>
    /// Sent via SMTP.
    /// </summary>
    Smtp = 2,

    /// <summary>
    /// Delivery method unknown.
    /// </summary>
    Unknown = 3
  }
}
