/*
 * Direction of a message; Unknown is zero and therefore the default value.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public enum MailDirection
    {
        Unknown,
        InternalInternal,
        InternalExternal,
        InternalBoth,
        ExternalInternal
    }
}
