using System.Collections.Generic;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// The side that runs messages through the pipeline: SubmittedMessageEventArgs tells it of
    /// splits and expanded recipients, and draws the split instance numbers from it.
    /// </summary>
    public interface IPipelineConsumer
    {
        long NextBifurcationInstance { get; }

        void Bifurcate(PipelineSubmittedMessage message, IEnumerable<MailUser> retainedRecipients, long bifurcationInstance);

        void ExpandRecipient(PipelineSubmittedMessage message, MailUser originalRecipient, IEnumerable<MailUser> expandedList);
    }
}
