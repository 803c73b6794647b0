/*
 * String constants for the actions that can be taken on a spoofed sender: reject, delete or stamp
 * a status.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId
{
    public static class SpoofedAction
    {
        public const string Reject = "Reject";
        public const string Delete = "Delete";
        public const string StampStatus = "StampStatus";
    }
}
