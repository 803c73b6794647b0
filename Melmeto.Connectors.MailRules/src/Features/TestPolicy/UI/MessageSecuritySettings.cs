/*
 * Holds the two security flags the options form reads and writes.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    public sealed class MessageSecuritySettings
    {
        public bool EncryptMessageContents { get; set; }

        public bool DigitalSignature { get; set; }
    }
}
