/*
 * String constants for attachment removal actions; as with the other option sets, each value
 * equals its constant's name.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
    public static class AttachmentRemovalActions
    {
        public const string Strip = "Strip";
        public const string Reject = "Reject";
        public const string SilentDelete = "SilentDelete";
    }
}
