using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents a change to the From and Reply To headers.
    /// </summary>
    public class ModifySenderElement : ModifyMessageElement
    {
        /// <summary>
        /// Constructs a new ModifySenderElement.
        /// </summary>
        /// <param name="oldSender">The old sender information</param>
        /// <param name="newSender">The new sender information</param>
        /// <param name="oldReplyTo">The old replyTo information</param>
        /// <param name="newReplyTo">The new replyTo information</param>
        public ModifySenderElement(MailUser oldSender, MailUser newSender, MailUser oldReplyTo, MailUser newReplyTo)
        {
            // Sender values are required, so a null old or new sender throws here. Reply-To is
            // optional and stays null when absent, so readers must check OldReplyTo and NewReplyTo
            // for null.
            this.OldSender = oldSender.Clone() as MailUser;
            this.NewSender = newSender.Clone() as MailUser;
            if (oldReplyTo != null)
                this.OldReplyTo = oldReplyTo.Clone() as MailUser;
            if (newReplyTo != null)
                this.NewReplyTo = newReplyTo.Clone() as MailUser;
        }

        /// <summary>
        /// The OldSender is the initial sending contact of the message.
        /// </summary>
        public MailUser OldSender { get; private set; }

        /// <summary>
        /// The NewSender is the new sending contact of the message.
        /// </summary>
        public MailUser NewSender { get; private set; }

        /// <summary>
        /// The OldReplyTo is the initial reply to contact of the message.
        /// </summary>
        public MailUser OldReplyTo { get; private set; }

        /// <summary>
        /// The NewReplyTo is the new reply to contact of the message.
        /// </summary>
        public MailUser NewReplyTo { get; private set; }
    }
}
