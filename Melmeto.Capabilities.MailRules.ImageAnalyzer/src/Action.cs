/*
 * Lists the outcomes for a message: nothing, quarantine, monitor, or allow only (nothing is recorded).
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public enum Action
    {
        Nothing,
        Quarantine,
        Monitor,
        AllowOnly
    }
}
