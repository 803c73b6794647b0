/*
 * Base of AutoResponseImprint: the original message correspondent imprint (which reads the
 * original message's sender, recipients and the sender's directory values from the categorizer's
 * cache), bound also to the original recipient the reply is made for (Init).
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseCorrespondentImprint : OriginalMessageCorrespondentImprint
    {
        /// <summary>
        /// Binds the imprint to the submitted message and the original recipient the reply is for.
        /// </summary>
        public void Init(Categorizer categorizer, PipelineSubmittedMessage message, MailUser recipient)
        {
            Init(categorizer, message);
            Recipient = recipient;
        }

        /// <summary>
        /// The original message's recipient the auto-response is made for.
        /// </summary>
        public MailUser Recipient { get; set; }
    }
}
