namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies the sensitivity of a message.
  /// </summary>
  public enum Sensitivity
  {
    /// <summary>
    /// Not sensitive.
    /// </summary>
    [MessagingResourceDescription("descriptionNormal")]
    None = 0,

    /// <summary>
    /// Personal.
    /// </summary>
    [MessagingResourceDescription("descriptionPersonal")]
    Personal = 1,

    /// <summary>
    /// Private.
    /// </summary>
    [MessagingResourceDescription("descriptionPrivate")]
    Private = 2,

    /// <summary>
    /// Company confidential.
    /// </summary>
    [MessagingResourceDescription("descriptionConfidential")]
    Confidential = 3
  }
}
