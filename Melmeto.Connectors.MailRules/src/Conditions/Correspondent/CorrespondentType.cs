namespace Melmeto.Connectors.MailRules.Conditions.Correspondent
{
    /// <summary>
    /// Determines requirements of the correspondent involved in a conversation
    /// </summary>
    internal enum CorrespondentType
    {
        /// <summary>
        /// First member, so it is the default value.
        /// </summary>
        Unknown,
        Sender,
        Recipient,
    }
}
