using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;

using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common;
using Microsoft.Win32;
using Melmeto.Connectors.MailRules.Exchange;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Runs submitted messages, and wrapped messages at categorisation, through the policy
    /// pipeline, and submits pipeline-generated messages through the SMTP server.
    /// </summary>
    public class Agent : RoutingAgent, IMailServer
    {
        PipelineConsumer _pipelineConsumer = new PipelineConsumer();

        public ProcessingPipeline Pipeline { get; private set; }
        public SmtpServer SmtpServer { get; private set; }
        private PipelineConsumer PipelineConsumer
        {
            get
            {
                return _pipelineConsumer;
            }
        }

        static long _agentIdBase = 0L;
        public Agent(SmtpServer server)
        {
            SmtpServer = server;
            // The counter is static, so ids are unique and increasing across all agents in the
            // process.
            Id = Interlocked.Increment(ref _agentIdBase);
        }

        public Agent(ProcessingPipeline pipeline, SmtpServer server)
            : this(server)
        {
            try
            {
                Pipeline = pipeline;
                // Without a pipeline no handlers are attached, so this agent never sees a message.
                if (Pipeline != null)
                {
                    this.OnSubmittedMessage += new SubmittedMessageEventHandler(Agent_OnSubmittedMessage);
                    this.OnCategorizedMessage += new CategorizedMessageEventHandler(Agent_OnCategorizedMessage);
                    this.OnRoutedMessage += new RoutedMessageEventHandler(Agent_OnRoutedMessage);
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Creating Transport Agent");

            }
        }

        private void Agent_OnCategorizedMessage(CategorizedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                // System-generated messages are skipped before any lock is taken.
                if (MailHelper.IsSystemGeneratedMessage(e.MailItem.Message))
                {
                    return;
                }

                // A reader lock lets several messages be processed at once; this waits up to 120
                // seconds for it.
                Pipeline.PipelineLock.AcquireReaderLock(TimeSpan.FromSeconds(120));
                try
                {
                    // Quiet, so unhandled message classes are reported only from the submission
                    // handler.
                    if (this.ConnectorImplementation.Connector.Settings.Enabled && MessageClassPermitted(e.MailItem, true))
                    {
                        ConnectorImplementation.Categorizer.LockCategorizer();
                        try
                        {
                            Envelope envelope = Envelope.Create(e.MailItem, source, Phase.Categorised);

                            // Only wrapped messages are processed at this stage; all others are
                            // just completed.
                            if (envelope.Wrapped)
                            {
                                // The subject is saved before processing so PostProcessMessage can
                                // restore it.
                                string subject = e.MailItem.Message.Subject;

                                PipelineSubmittedMessage message = new PipelineSubmittedMessage(envelope, GetBifurcationInstance(e.MailItem))
                                {
                                    FaultTolerator = new FaultTolerance(Pipeline, this)
                                };

                                message.Wrapped = true;

                                ManageTransport manageTransport = new ManageTransport(source);
                                Pipeline.Process(message, new SubmittedMessageEventArgs(this.PipelineConsumer,
                                                                                            message,
                                                                                            new ManageRecipients(source,
                                                                                                                 Pipeline.
                                                                                                                     ConnectorImplementation),
                                                                                            manageTransport, this));
                                PostProcessMessage(message, subject);
                                if (manageTransport.DeliveryPrevented)
                                {
                                    // Removes the message from transport when a policy prevented
                                    // delivery; this happens after post-processing.
                                    source.Delete();
                                }
                            }

                            // Runs for wrapped and unwrapped envelopes alike.
                            envelope.Complete();
                        }
                        finally
                        {
                            ConnectorImplementation.Categorizer.UnlockCategorizer();
                        }
                    }
                }
                finally
                {
                    Pipeline.PipelineLock.ReleaseReaderLock();
                }
            }
            catch (Exception exception)
            {
                try
                {
                    // attempt an error log
                    Log.LogError(exception, "Transport Agent Categorisation Handler");
                }
                catch (Exception)
                {
                }
            }
        }


        private long GetBifurcationInstance(MailItem mailItem)
        {
            // Only the first recipient's property is read; a missing property or no recipients
            // gives 0, meaning not a split copy.
            if (mailItem.Recipients.Count > 0 && mailItem.Recipients[0].Properties.ContainsKey(ManageRecipients.GetBifurcationInstanceProperty(ConnectorImplementation)))
            {
                return ((long)mailItem.Recipients[0].Properties[ManageRecipients.GetBifurcationInstanceProperty(ConnectorImplementation)]);
            }
            else
                return 0L;
        }

        /// <summary>
        /// A message counts as processed only when a config header matches this configuration's Id;
        /// headers from other configurations are ignored.
        /// </summary>
        private bool IsAlreadyProcessed(MailItem mailItem)
        {
            // Loop through all the properties to look for the config - there may be multiple
            Microsoft.Exchange.Data.Mime.Header[] headerList = mailItem.Message.MimeDocument.RootPart.Headers.FindAll("X-MELMETO-MD-CONFIG");
            foreach (Microsoft.Exchange.Data.Mime.Header item in headerList)
            {
                if (item.Value == ((PPEObject)Pipeline.ConnectorImplementation.Connector.MelmetoConfiguration).Id.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        private void MarkProcessed(PipelineSubmittedMessage message)
        {
            // Store a flag as the first thing in the headers so that we know the message has been processed, we do it here
            // because the hub transport agent may pick the message up while the store agent is still processing it
            Message exchangeMessage = message.Envelope.Message as Message;
            // The header is added only when the MIME tree and its headers exist.
            if (exchangeMessage.EmailMessage.MimeDocument != null && exchangeMessage.EmailMessage.MimeDocument.RootPart != null && exchangeMessage.EmailMessage.MimeDocument.RootPart.Headers != null)
            {
                Microsoft.Exchange.Data.Mime.Header header = Microsoft.Exchange.Data.Mime.Header.Create("X-MELMETO-MD-CONFIG");
                header.Value = ((PPEObject)Pipeline.ConnectorImplementation.Connector.MelmetoConfiguration).Id.ToString();
                exchangeMessage.EmailMessage.MimeDocument.RootPart.Headers.AppendChild(header);
            }
        }

        private void SubmitSentItems(PipelineSubmittedMessage message)
        {
            try
            {
                if (MailHelper.SentItemsFeatureEnabled(this.ConnectorImplementation.Connector))
                {
                    MailUser user;
                    // Sender is used when present, otherwise From.
                    if (message.Envelope.Message.Sender == null)
                    {
                        user = message.Envelope.Message.From;
                    }
                    else
                    {
                        user = message.Envelope.Message.Sender;
                    }
                    // The lookup list is not kept, so only changes the lookup makes to this user
                    // object count in the check below.
                    if (user.MailboxLocation == MailboxLocation.Unknown)
                    {
                        List<MailUser> list = new List<MailUser>();
                        list.Add(user);
                        ConnectorImplementation.Categorizer.Lookup(list);
                    }
                    // Sent items are updated only for modified messages from internal mailboxes
                    // that had at least one policy applied; the prefix also matches IPM.Note
                    // subclasses.
                    if (message.PoliciesApplied.Count > 0 
                        && message.Modified 
                        && user.MailboxLocation == MailboxLocation.Internal 
                        && message.Envelope.Message.MessageClass != null 
                        && message.Envelope.Message.MessageClass.ToUpper().StartsWith("IPM.NOTE"))
                    {
                        MailHelper.SubmitToSentItemsFeature(ConnectorImplementation.Connector, (message.Envelope as Messaging.Transport.E2007.Envelope).MailItem, message.BifurcationInstance);
                    }

                }
            }
            catch (Exception exception)
            {
                // A failure is logged as an operation and does not stop the message.
                Operation operation = Pipeline.OperationMaster.CreateNew(string.Format("Failed to update Sent Item for message {0}.", message.Envelope.Message.Subject));
                operation.Error(exception.Message, exception.ToString());
                operation.SetComplete();
            }
        }

        private void PreProcessMessage(MailItem mailItem)
        {
            //This is where we should intervene to add any BCC recipients to our processing. Whatever we do here they will still be BCC users when processed
            //However if the endusers have the option to remove the BCCs (Train) then they will only be renoved from our processing not off the original message
            //We will however when we finally get round to speak to the exchange agent when it has finally completed to extract those expanded recipients
            //and add them back onto the message
            //first check if the email message is configured for the sent items feature, as this is the only reason why we care about BCC users
            if (MailHelper.SentItemsFeatureEnabled(ConnectorImplementation.Connector)) 
            {
                //Dont do anything if we have already processed this email (This will stop this problem from occuring when the email is submitted
                //to us a second time after we have submitted it to the sent items feature)
                if (!mailItem.Properties.ContainsKey("X-MELMETO-MD-BCC"))
                {
                    //Check that We actually have some BCC recipients to deal with.
                    if (mailItem.Recipients.Count != mailItem.Message.To.Count + mailItem.Message.Cc.Count)
                    {
                        //We have some BCC users to deal with. The number of envelope recipients is greater than the number of To and Cc recipipents on the message itself
                        List<String> bccAddresses = new List<string>();
                        // Example: envelope recipients a, b and c, with a in To and b in Cc, leave
                        // c as the only BCC address. Matching ignores case, and each match removes
                        // one entry.
                        foreach (EnvelopeRecipient rec in mailItem.Recipients)
                        {
                            bccAddresses.Add(rec.Address.ToString());
                        }
                        foreach (EmailRecipient rec in mailItem.Message.To)
                        {
                            int index = bccAddresses.FindIndex(a => string.Equals(a, rec.SmtpAddress, StringComparison.OrdinalIgnoreCase));
                            if (index >= 0)
                            {
                                bccAddresses.RemoveAt(index);
                            }
                        }
                        foreach (EmailRecipient rec in mailItem.Message.Cc)
                        {
                            int index = bccAddresses.FindIndex(a => string.Equals(a, rec.SmtpAddress, StringComparison.OrdinalIgnoreCase));
                            if (index >= 0)
                            {
                                bccAddresses.RemoveAt(index);
                            }
                        }
                        //What is remaining in the list should just be our BCC users
                        if (bccAddresses.Count > 0)
                        {
                            //Add them into a custom property
                            mailItem.Properties.Add("X-MELMETO-MD-BCC", bccAddresses);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is done when processing recorded an exception.
        /// </summary>
        private void PostProcessMessage(PipelineSubmittedMessage message, string originalSubject)
        {
            if (message.Exception == null)
            {
                if (message.Envelope.Wrapped)
                {
                    // Wrapped messages get their original subject back before completion.
                    message.Envelope.Message.Subject = originalSubject;
                    (message.Envelope.Message as Messaging.Transport.E2007.Message).Complete();
                }
                else
                {
                    // The original subject is recorded only when processing changed it, the
                    // sent-items feature is on, and no such header exists yet.
                    if (originalSubject != message.Envelope.Message.Subject &&
                        MailHelper.SentItemsFeatureEnabled(this.ConnectorImplementation.Connector))
                    {
                        // Add in original subject header for sent item store agent
                        if(message.Envelope.Message.Headers != null && message.Envelope.Message.Headers.GetValues("X-MELMETO-MD-ORIGINAL-SUBJECT") == null)
                            message.Envelope.Message.Headers.Add("X-MELMETO-MD-ORIGINAL-SUBJECT", originalSubject);
                    }

                    (message.Envelope.Message as Messaging.Transport.E2007.Message).Complete();

                    // The processed header lets IsAlreadyProcessed skip this message on a later
                    // pass.
                    MarkProcessed(message);
                    SubmitSentItems(message);
                }
            }

            return;
        }

        /// <summary>
        /// Submits the message to the processing pipeline.
        /// </summary>
        /// <param name="source">Event source for the submitted or categorised events.</param>
        /// <param name="mailItem">The mail item from which to create the Melmeto message.</param>
        /// <param name="phase">Phase of transport from which the envelope has been initiated.</param>
        /// <param name="ft">Provides the methods to invoke on failure of Process.</param>
        void SubmitMessageToPipeline(QueuedMessageEventSource source, MailItem mailItem, Phase phase, FaultTolerance ft)
        {
            // Messages already carrying this configuration's processed header are logged and
            // skipped.
            if (IsAlreadyProcessed(mailItem))
            {
                Operation operation = Pipeline.OperationMaster.CreateNew(string.Format("Message {0} has already been processed on another server. No further processing is necessary", mailItem.Message.Subject));

                operation.SetComplete();
                return;
            }

            // Captured before processing, which may change the subject.
            string originalSubject = mailItem.Message.Subject;

            // Check the bcc users before we create the new envelope. When process creates the envelope 
            // These properties may get stripped
            PreProcessMessage(mailItem);

            IEnvelope envelope = Envelope.Create(mailItem, source, phase);

            PipelineSubmittedMessage message = new PipelineSubmittedMessage(envelope, GetBifurcationInstance(mailItem))
            {
                FaultTolerator = ft
            };

            // Diagnostics are collected here and reported after post-processing.
            DiagnosticsInfo info = Diagnostics.ApplyDiagnostics(this.Pipeline.OperationMaster, message, ConnectorImplementation.Connector);

            // transfer all the bifurcation policies to the new message
            if (this.PipelineConsumer.AppliedPolicies.ContainsKey(message.BifurcationInstance))
            {
                foreach (Policy appliedpolicy in this.PipelineConsumer.AppliedPolicies[message.BifurcationInstance])
                {
                    message.PoliciesApplied.Add(appliedpolicy);
                }
            }

            ManageTransport manageTransport = new ManageTransport(source);

            // Split copies continue from the policy recorded for their instance; the instance must
            // have been recorded by this agent's PipelineConsumer, otherwise the dictionary lookup
            // throws. Instance 0 starts from the first policy.
            if (message.BifurcationInstance > 0)
            {
                Pipeline.Process(message, 
                                    PipelineConsumer.PolicyImplementations[message.BifurcationInstance].
                                                        NextPolicyNotMatched,
                                    new SubmittedMessageEventArgs(PipelineConsumer, message, new ManageRecipients(source, Pipeline.ConnectorImplementation), manageTransport, this));
            }
            else
            {
                Pipeline.Process(message, 
                                    new SubmittedMessageEventArgs(PipelineConsumer, message, new ManageRecipients(source, Pipeline.ConnectorImplementation), manageTransport, this));
            }

            PostProcessMessage(message, originalSubject);
            Diagnostics.ProcessMessage(ConnectorImplementation.Connector, info, this);

            if (manageTransport.DeliveryPrevented)
            {
                // Deletion happens last, so a message whose delivery was prevented is still
                // post-processed first.
                source.Delete(); 
            }
        }

        /// <summary>
        /// Example: the entry "IPM.Note.*" keeps the prefix "IPM.Note", so it matches "IPM.Note",
        /// "IPM.Note.Custom" and "IPM.Notes", ignoring case. Other entries must match the whole
        /// class, ignoring case.
        /// </summary>
        private bool MessageClassPermitted(MailItem mailItem, bool quiet)
        {
            foreach (string handledMessageClass in (this.ConnectorImplementation.Connector.Settings as Settings).HandledMessageClasses)
            {
                if (handledMessageClass.EndsWith(".*"))
                {
                    if (mailItem.Message.MapiMessageClass.StartsWith(handledMessageClass.Substring(0, handledMessageClass.Length - 2),
                                                                StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }

                    continue;
                }

                if (String.Compare(mailItem.Message.MapiMessageClass, handledMessageClass, true) == 0)
                {
                    return true;
                }
            }

            // An unhandled class is logged only when the setting is on and the caller is not
            // quiet.
            if ((this.ConnectorImplementation.Connector.Settings as Settings).ShowUnhandledMessageClasses && !quiet)
            {
                Operation operation = this.Pipeline.OperationMaster.CreateNew(
                    string.Format("Message '{0}' from {1} will not be processed because the message class ({2}) is not in the handled list.",
                                    mailItem.Message.Subject, 
                                    mailItem.Message.From.DisplayName, 
                                    mailItem.Message.MapiMessageClass));

                operation.Info(string.Format("To process messages like this, click the settings tab and add the message class {0} to the list of handled message classes", 
                                                mailItem.Message.MapiMessageClass));

                operation.SetComplete();
            }

            return false;
        }

        #region Event Handlers

        protected virtual void Agent_OnRoutedMessage(RoutedMessageEventSource source, QueuedMessageEventArgs e)
        {

        }

        protected virtual void Agent_OnSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                if (MailHelper.IsSystemGeneratedMessage(e.MailItem.Message))
                {
                    return;
                }

                // Registered on this thread so AgentMonitor can abort a run that exceeds the
                // timeout; the finally below always unregisters.
                AgentMonitor.RegisterAgent(this);

                try
                {
                    Pipeline.PipelineLock.AcquireReaderLock(TimeSpan.FromSeconds(120));

                    try
                    {
                        if(ConnectorImplementation.Connector.Settings.Enabled && MessageClassPermitted(e.MailItem, false))
                        {
                            ConnectorImplementation.Categorizer.LockCategorizer();
                            try
                            {
                                 // The categorizer stays locked for the whole submission and is
                                 // unlocked even when processing throws.
                                 SubmitMessageToPipeline(source, e.MailItem, Phase.Submitted, new FaultTolerance(this.Pipeline, this));
                            }
                            finally
                            {
                                ConnectorImplementation.Categorizer.UnlockCategorizer();
                            }
                        }
                    }
                    finally
                    {
                        Pipeline.PipelineLock.ReleaseReaderLock();
                    }
                }
                catch(Exception exception)
                {
                    try
                    {
                        // attempt an error log
                        Log.LogError(exception, "Transport Agent Submission Handler");
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    AgentMonitor.UnregisterAgent(this);
                }
            }
            catch(Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="Implementation"/> of the <see cref="ProcessingPipeline"/> located at this <see cref="Agent"/>.
        /// </summary>
        public Implementation ConnectorImplementation
        {
            get
            {
                return Pipeline.ConnectorImplementation as Implementation;
            }
        }

        /// <summary>
        /// Gets the individual identifier of this <see cref="Agent"/>.
        /// </summary>
        public long Id { get; private set; }

        #region IMailServer Members

        /// <summary>
        /// Tried in order: already an Exchange message, then a converter, then a new message
        /// created from the IMessage.
        /// </summary>
        private static Message GetExchangeMessage(IMessage message)
        {
            Message exchangeMessage = message as Message;

            // if not an exchange message, check for a converter
            if (exchangeMessage == null)
            {
                IExchangeMessageConverter converter = message as IExchangeMessageConverter;

                if (converter != null)
                {
                    exchangeMessage = converter.Convert();
                }
            }

            // if not an exchange message, and no converter, attempt new creation
            if (exchangeMessage == null)
            {
                exchangeMessage = Message.Create(message);
            }

            return exchangeMessage;
        }

        void IMailServer.Send(IMessage message)
        {
            Message exchangeMessage = GetExchangeMessage(message);
            SmtpServer.SubmitMessage(exchangeMessage);
        }
        #endregion
    }
}
