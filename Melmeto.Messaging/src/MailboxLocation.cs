namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies where the mailbox of a mail user is kept, as the categorizer finds it.
  /// </summary>
  public enum MailboxLocation
  {
    /// <summary>
    /// Not looked up yet.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Not a mailbox of this organisation.
    /// </summary>
    External = 1,

    /// <summary>
    /// On an Exchange 2003 server.
    /// </summary>
    E2003 = 2,

    /// <summary>
    /// On an Exchange 2007 or 2010 server of this organisation.
    /// </summary>
    E2007_E2010 = 3,

    /// <summary>
    /// In the cloud.
    /// </summary>
    ActiveInCloud = 4,

    // The names other versions gave these locations, which callers still use.
    DontKnow = Unknown,
    Internal = E2007_E2010,
    Remote = E2007_E2010,
    OnPremise = E2007_E2010,
    ActiveOnPremise = E2007_E2010
  }
}
