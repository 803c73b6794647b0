/*
 * How a rejected message is handled: deleted silently or answered with a rejection response.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public enum RejectMode
    {
        SilentDelete,
        RejectResponse
    }
}
