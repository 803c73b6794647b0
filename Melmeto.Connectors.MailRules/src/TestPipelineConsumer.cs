/*
 * Handles pipeline callbacks during test runs, chiefly bifurcation. When a condition splits a
 * message, the recipients are divided between the original envelope and a clone. The clone is then
 * sent back through the processing pipeline as a test message, starting from the next unmatched
 * policy. The processor the consumer is built with must be a ProcessingPipeline, because the clone
 * is processed through it directly. Recipient expansion does nothing in this consumer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Conditions.Recipient;

namespace Melmeto.Connectors.MailRules
{
    internal class TestPipelineConsumer :
        IPipelineConsumer
    {
        private ProcessingPipeline _pipeline;
        /// <summary>
        /// Counter behind NextBifurcationInstance, starting at zero.
        /// </summary>
        private long _nextBifurcationInstance;

        private ProcessingPipeline ProcessingPipeline
        {
            get { return _pipeline; } 
        }

        internal TestPipelineConsumer(IPolicyProcessor policyProcessor)
        {
            this._pipeline = policyProcessor as ProcessingPipeline;
            if (this._pipeline == null)
                throw new NotSupportedException("Pipeline consumer only supports policy processors based upon a ProcessingPipeline");
        }

        /// <summary>
        /// Each read atomically increments the counter, so the first read returns 1 and the next
        /// returns 2, and concurrent readers never get the same value.
        /// </summary>
        public long NextBifurcationInstance
        {
            get { return Interlocked.Increment(ref _nextBifurcationInstance); }
        }

        private void RemoveRecipients(IEnvelope envelope, IEnumerable<MailUser> recipientsToRemove)
        {
            foreach (MailUser recipientToRemove in recipientsToRemove)
                envelope.Recipients.Remove(recipientToRemove);
        }

        /// <summary>
        /// Splits recipients between source and a clone, matching addresses case-insensitively:
        /// source keeps only the retained recipients and the clone keeps all the others. For
        /// example, with recipient addresses A, B and C and retained address b, source ends with B
        /// and the clone with A and C. Removals are collected first and applied afterwards, so no
        /// Recipients collection is changed while it is being enumerated. The envelope must
        /// implement ICloneable.
        /// </summary>
        private IEnvelope CreateBifurcation(IEnvelope source, IEnumerable<MailUser> retainedRecipients)
        {
            ICloneable icloneableSource = source as ICloneable;

            if (icloneableSource == null)
                throw new NotImplementedException("Envelope must support clone in order for the test pipeline to bifurcate.");

            IEnvelope result = icloneableSource.Clone() as IEnvelope;

            Dictionary<String, MailUser> recipientMap =
                new Dictionary<string, MailUser>(StringComparer.OrdinalIgnoreCase);
            // A later recipient with the same address overwrites an earlier one in the map; only
            // the address keys matter for the split.
            foreach (MailUser recipient in retainedRecipients)
                recipientMap[recipient.MailAddress.Address] = recipient;

            List<MailUser> removalList = new List<MailUser>();

            foreach (MailUser recipientFromSource in source.Recipients)
                if (!recipientMap.ContainsKey(recipientFromSource.MailAddress.Address))
                    removalList.Add(recipientFromSource);

            RemoveRecipients(source, removalList);
            removalList.Clear();

            foreach (MailUser recipientFromResult in result.Recipients)
                if (recipientMap.ContainsKey(recipientFromResult.MailAddress.Address))
                    removalList.Add(recipientFromResult);

            RemoveRecipients(result, removalList);

            return result;
        }

        /// <summary>
        /// Processes the split-off clone as a separate test message tagged with
        /// bifurcationInstance. It is dated from the original's sent date and carries over the
        /// policies already applied. Processing resumes at the current policy's
        /// NextPolicyNotMatched rather than at the first policy. The new message is disposed even
        /// if processing throws.
        /// </summary>
        public void Bifurcate
        (PipelineSubmittedMessage message, IEnumerable<MailUser> retainedRecipients, long bifurcationInstance)
        {
            IEnvelope clone = CreateBifurcation(message.Envelope, retainedRecipients);

            PipelineSubmittedMessage buffMessage =
                new PipelineSubmittedMessage(clone, bifurcationInstance)
                { OperationDate = message.Envelope.Message.SentDate, IsTest = true };
            try
            {
                foreach (Policy policyApplied in message.PoliciesApplied)
                    buffMessage.PoliciesApplied.Add(policyApplied);

                ProcessingPipeline.Process(buffMessage,
                    message.CurrentPolicy.NextPolicyNotMatched,
                    new SubmittedMessageEventArgs(this, buffMessage,
                        new TestManageRecipients(),
                        new TestManageTransport(),
                        new TestMailServer()));
            }
            finally
            {
                if (buffMessage != null)
                    buffMessage.Dispose();
            }
        }

        public void ExpandRecipient(PipelineSubmittedMessage message, MailUser originalRecipient, IEnumerable<MailUser> expandedList)
        {
        }
    }
}
