/*
 * Lists why a message could not be quarantined. Each value carries a key string in a
 * MailRulesResourceDescription attribute.
 */
namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Why a message could not be quarantined.
    /// </summary>
    public enum QuarantineFailureReason
    {
        [MailRulesResourceDescription("descriptionQuarantineFailureReasonUnknown")]
        Unknown,
        [MailRulesResourceDescription("descriptionQuarantineFailureReasonTooManyItems")]
        TooManyItems,
        [MailRulesResourceDescription("descriptionQuarantineFailureUnableWriteToFolder")]
        UnableWriteToFolder
    }
}
