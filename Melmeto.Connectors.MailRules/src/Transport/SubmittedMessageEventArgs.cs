using System.Collections.Generic;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Message and PipelineConsumer are private, so handlers can only reach them through Bifurcate
    /// and ExpandRecipient.
    /// </summary>
    public class SubmittedMessageEventArgs : PipelineSubmissionArgs
    {        
        PipelineSubmittedMessage Message { get; set; }

        public IManageRecipients ManageRecipients { get; set; }
        public IManageTransport ManageTransport { get; private set; }
        
        IPipelineConsumer PipelineConsumer { get; set; }
        public IMailServer Server { get; private set; }

        public SubmittedMessageEventArgs(IPipelineConsumer pipelineConsumer, PipelineSubmittedMessage message, IManageRecipients manageRecipients, IManageTransport manageTransport, IMailServer server)
        {
            this.ManageRecipients = manageRecipients;
            this.ManageTransport = manageTransport;
            this.PipelineConsumer = pipelineConsumer;
            this.Message = message;
            this.Server = server;
        }
        
        /// <summary>
        /// This method is used to bifurcate a message containing one message which is going to multiple recipients.  After bifucating the message, the second
        /// message will the have all the remaining recipients and the original message will contain the recipients supplied.
        /// </summary>
        public long Bifurcate(IEnumerable<MailUser> retainedRecipients)
        {
            // The flag is set before either split runs, so it stays set even if a later call
            // throws.
            Message.Bifurcated = true;
            
            // One identifier is drawn per call and passed to both the pipeline consumer and the
            // recipient manager, so both records of the split share it.
            long instanceIdentifier = PipelineConsumer.NextBifurcationInstance;
            
            PipelineConsumer.Bifurcate(Message, retainedRecipients, instanceIdentifier);
            ManageRecipients.Bifurcate(Message.Envelope, retainedRecipients, instanceIdentifier);

            return instanceIdentifier;
        }

        /// <summary>
        /// The method is used to expand a recipient.  This method wont replace the recipient being expanded but add the required recipients to the envelope.
        /// 
        /// You still need to call ManageTransport.RemoveRecipients on the raising message to remove the expanded recipient for the envelope.
        /// </summary>
        public void ExpandRecipient(MailUser expandedRecipient, IEnumerable<MailUser> expansionList)
        {
            // Same order as Bifurcate: the pipeline is updated first, then the envelope.
            PipelineConsumer.ExpandRecipient(Message, expandedRecipient, expansionList);
            ManageRecipients.ExpandRecipient(Message.Envelope, expandedRecipient, expansionList);
        }
    }
}
