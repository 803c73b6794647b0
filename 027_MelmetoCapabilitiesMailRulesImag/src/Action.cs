/*
 * Lists three outcomes for a message: nothing, quarantine or monitor.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public enum Action
    {
        Nothing,
        Quarantine,
        Monitor
    }
}
