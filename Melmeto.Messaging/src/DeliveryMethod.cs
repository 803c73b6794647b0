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
    Unknown = 3,

    /// <summary>
    /// Resubmitted from the replay directory.
    /// </summary>
    Replay = 4,

    /// <summary>
    /// Read from a journal.
    /// </summary>
    Journaling = 5,

    /// <summary>
    /// Not delivered through a transport at all.
    /// </summary>
    Unsupported = 6,

    /// <summary>
    /// The name other versions gave <see cref="File"/>.
    /// </summary>
    Pickup = File
  }
}
