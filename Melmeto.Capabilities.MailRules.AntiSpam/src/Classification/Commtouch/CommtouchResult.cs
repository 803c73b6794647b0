/*
 * Verdicts a classification can return, with fixed numbers from 0 (None) to 6.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
    public enum CommtouchResult
    {
        None = 0,
        BulkSPFPass = 1,
        Bulk = 2,
        Spam = 3,
        ValidBulk = 4,
        BypassedRecipient = 5,
        BypassedSender = 6
    }
}
