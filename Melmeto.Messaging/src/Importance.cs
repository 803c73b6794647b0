namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies how important a message is.
  /// </summary>
  public enum Importance
  {
    /// <summary>
    /// Normal importance.
    /// </summary>
    Normal = 0,

    /// <summary>
    /// Low importance.
    /// </summary>
    Low = 1,

    /// <summary>
    /// High importance.
    /// </summary>
    High = 2
  }
}
