namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies how urgently a message is to be delivered.
  /// </summary>
  public enum Priority
  {
    /// <summary>
    /// Normal priority.
    /// </summary>
    Normal = 0,

    /// <summary>
    /// Low priority (not urgent).
    /// </summary>
    Low = 1,

    /// <summary>
    /// High priority (urgent).
    /// </summary>
    High = 2,

    // The names the transport's delivery priority gives the same levels.
    NonUrgent = Low,
    Urgent = High
  }
}
