/*
 * Options for a suspicious-mail factory; Normal is the only value.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public enum SuspiciousMailFactoryOptions
    {
        Normal
    }
}
