/*
 * Routes Exchange mail items through a policy processing pipeline, then completes them. AgentBase
 * hooks the transport events and ignores system-generated messages, disabled connectors and
 * message classes outside the handled list. For each remaining message it holds the pipeline
 * reader lock and the categorizer lock, builds an Envelope and a PipelineSubmittedMessage, and
 * hands them to Pipeline.Process. PostProcessMessage then completes the message, stamps a header
 * with the configuration id so another server passes it through, and may submit a sent-items copy.
 * Pipeline is shared mutable state: hosted subclasses assign it for each message before calling
 * the base handlers, and every handler reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Melmeto.Common;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

using Microsoft.Exchange.Data;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Connectors.MailRules.Transport
{
    #region Types
    /// <summary>
    /// Bit flags, so HookEvents can subscribe any combination of the three handlers; All is 0x02 |
    /// 0x04 | 0x08 = 0x0E.
    /// </summary>
    [Flags]
    public enum AgentEventType
    {
        OnSubmitted = 0x02,
        OnCategorized = 0x04,
        OnRouted = 0x08,
        All = OnSubmitted | OnCategorized | OnRouted
    }
    #endregion

    /// <summary>
    /// Base routing agent. It also implements IMailServer and passes itself into every
    /// SubmittedMessageEventArgs, so code receiving those args can call Send. Pipeline must be set
    /// before any handler runs.
    /// </summary>
    public abstract class AgentBase : RoutingAgent, IMailServer
    {
        #region Variables
        /// <summary>
        /// Milliseconds passed to PipelineLock.AcquireReaderLock: 120000 ms is two minutes.
        /// </summary>
        private const int threadLockTimeout = 120000;
        /// <summary>
        /// Shared by all agent instances and incremented atomically in the constructor, so each
        /// agent gets a distinct Id: the first is 1, the next 2, and so on.
        /// </summary>
        private static long _agentIdBase;
        internal PipelineConsumer PipelineConsumer
        {
            get { return _pipelineConsumer; }
        }
        /// <summary>
        /// One consumer per agent instance. Its AppliedPolicies and PolicyImplementations are keyed
        /// by bifurcation instance and read in SubmitMessageToPipeline when the instance is
        /// non-zero.
        /// </summary>
        private PipelineConsumer _pipelineConsumer = new PipelineConsumer();
        #endregion

        #region Properties
        protected Implementation ConnectorImplementation 
        {
            // Yields null when the pipeline's ConnectorImplementation is not an Implementation,
            // and throws if Pipeline has not been assigned yet.
            get { return Pipeline.ConnectorImplementation as Implementation; }
        }
        protected ProcessingPipeline Pipeline { get; set; }

        public long Id { get; private set; }
        public SmtpServer SmtpServer { get; private set; }
        #endregion

        #region Construction
        public AgentBase(SmtpServer server)
        {
            SmtpServer = server;
            Id = Interlocked.Increment(ref _agentIdBase);
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Tries a direct cast first, then an IExchangeMessageConverter conversion, and only then
        /// Message.Create. An existing Message object is therefore returned as is rather than
        /// rebuilt.
        /// </summary>
        private static Message GetExchangeMessage(IMessage message)
        {
            var em = message as Message;
            if (em == null)
            {
                var emc = message as IExchangeMessageConverter;
                if (emc != null)
                {
                    em = emc.Convert();
                }
            }

            if (em == null)
            {
                em = Message.Create(message);
            }

            return em;
        }

        /// <summary>
        /// Runs only when the sent-items feature is enabled for the connector. Any exception is
        /// recorded as a failed operation on the OperationMaster instead of propagating, so a
        /// sent-items failure does not stop PostProcessMessage.
        /// </summary>
        private void SubmitSentItems(PipelineSubmittedMessage message)
        {
            try
            {
                if (MailHelper.SentItemsFeatureEnabled(ConnectorImplementation.Connector))
                {
                    MailUser sender;
                    // Sender takes precedence; From is used only when Sender is null.
                    if (message.Envelope.Message.Sender == null)
                    {
                        sender = message.Envelope.Message.From;
                    }
                    else
                    {
                        sender = message.Envelope.Message.Sender;
                    }

                    // A mailbox location that is still unknown is resolved through a categorizer
                    // lookup, because the remote-location test below depends on it.
                    if (sender.MailboxLocation == MailboxLocation.Unknown)
                    {
                        var userList = new List<MailUser> { sender };
                        ConnectorImplementation.Categorizer.Lookup(userList);
                    }

                    // All five conditions must hold. For example, the class "IPM.Note.Signed"
                    // upper-cases to "IPM.NOTE.SIGNED" and passes the prefix test, while an
                    // unmodified message or a message from a local sender is never submitted.
                    if (message.PoliciesApplied.Count > 0 &&               // Message has been modified
                        message.Modified &&                                // and
                        sender.MailboxLocation == MailboxLocation.Remote &&// The sender is a remote user
                        //Check message class type IPM.Note or IPM.Note.*
                        message.Envelope.Message.MessageClass != null && message.Envelope.Message.MessageClass.ToUpper().StartsWith("IPM.NOTE"))
                    {
                        MailHelper.SubmitToSentItemsFeature(ConnectorImplementation.Connector, (message.Envelope as Envelope).MailItem, message.BifurcationInstance);
                    }
                }
            }
            catch (Exception ex)
            {
                var operation = Pipeline.OperationMaster.CreateNew($"Failed to update Sent Item for message {message.Envelope.Message.Subject}.");
                operation.Error(ex.Message, ex.ToString());
                operation.SetComplete();
            }
        }

        /// <summary>
        /// Stores the recipients that are not in To or Cc as the X-MELMETO-MD-BCC property, for
        /// use by bifurcations. For example, envelope recipients a, b and c with To a and Cc b
        /// leave [c]. The step is skipped when sent items is off, when the property already exists
        /// (so it is added at most once per mail item), or when the envelope recipient count
        /// already equals To plus Cc.
        /// </summary>
        private void PreProcessMessage(MailItem mailItem)
        {
            if (MailHelper.SentItemsFeatureEnabled(ConnectorImplementation.Connector) == true &&
                mailItem.Properties.ContainsKey("X-MELMETO-MD-BCC") == false &&
                mailItem.Recipients.Count != mailItem.Message.To.Count + mailItem.Message.Cc.Count)
            {
                // Make list of all recipients
                var recipientList = new List<string>();
                foreach (var recipient in mailItem.Recipients)
                {
                    // Addresses are kept as plain strings, so the removals below compare them
                    // ordinally ignoring case, and each removal drops one occurrence.
                    recipientList.Add(recipient.Address.ToString());
                }

                // Remove recipients that already exist in To and CC lists
                foreach (var to in mailItem.Message.To)
                {
                    int index = recipientList.FindIndex(r => string.Equals(r, to.SmtpAddress, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                    {
                        recipientList.RemoveAt(index);
                    }
                }

                foreach (var cc in mailItem.Message.Cc)
                {
                    int index = recipientList.FindIndex(r => string.Equals(r, cc.SmtpAddress, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                    {
                        recipientList.RemoveAt(index);
                    }
                }

                // Add the BCC recipients to the message for use in bifurcations
                if (recipientList.Count > 0)
                {
                    // The property is written only when at least one address remains, so a missing
                    // property can also mean there are no BCC recipients.
                    mailItem.Properties.Add("X-MELMETO-MD-BCC", recipientList);
                }
            }
        }

        /// <summary>
        /// Reads the instance only from the first recipient's properties. A return of 0 means no
        /// bifurcation instance, and the message takes the default Pipeline.Process overload.
        /// </summary>
        private long GetBifurcationInstance(MailItem mailItem)
        {
            // Check for bifurcation properties
            if (mailItem.Recipients.Count > 0 &&
                mailItem.Recipients[0].Properties.ContainsKey(ManageRecipients.GetBifurcationInstanceProperty(ConnectorImplementation)))
            {
                return (long) mailItem.Recipients[0].Properties[ManageRecipients.GetBifurcationInstanceProperty(ConnectorImplementation)];
            }
            return 0;
        }

        /// <summary>
        /// The order of steps matters. The duplicate check exits before anything is changed. The
        /// subject is captured before PreProcessMessage and the pipeline can alter it. Diagnostics
        /// surround the processing. The queued item is deleted only after post-processing and
        /// diagnostics have run.
        /// </summary>
        private void SubmitMessageToPipeline(QueuedMessageEventSource source, MailItem mailItem, Phase phase, FaultTolerance ft)
        {
            // A matching configuration-id header, written by MarkProcessed, means the message is
            // only logged and left untouched.
            if (IsAlreadyProcessed(mailItem))
            {
                var operation = Pipeline.OperationMaster.CreateNew($"Message {mailItem.Message.Subject} has already been processed on another server. No further processing is necessary");
                operation.SetComplete();
                return;
            }

            string originalSubject = mailItem.Message.Subject;

            PreProcessMessage(mailItem);

            var env = Envelope.Create(mailItem, source, phase);
            var m = new PipelineSubmittedMessage(env, GetBifurcationInstance(mailItem))
            {
                FaultTolerator = ft
            };

            var diagnosticInfo = Diagnostics.ApplyDiagnostics(Pipeline.OperationMaster, m, ConnectorImplementation.Connector);

            // Create Already Applied Policy List
            if (PipelineConsumer.AppliedPolicies.ContainsKey(m.BifurcationInstance))
            {
                foreach (var policy in PipelineConsumer.AppliedPolicies[m.BifurcationInstance])
                {
                    m.PoliciesApplied.Add(policy);
                }
            }

            var t = new ManageTransport(source);

            // A non-zero instance resumes from the NextPolicyNotMatched stored for it in
            // PolicyImplementations instead of using the default overload.
            if (m.BifurcationInstance > 0)
            {
                Pipeline.Process(m,
                                 PipelineConsumer.PolicyImplementations[m.BifurcationInstance].NextPolicyNotMatched,
                                 new SubmittedMessageEventArgs(
                                     PipelineConsumer,
                                     m,
                                     new ManageRecipients(source, Pipeline.ConnectorImplementation),
                                     t, this));
            }
            else
            {
               Pipeline.Process(m,
                                new SubmittedMessageEventArgs(
                                     PipelineConsumer,
                                     m,
                                     new ManageRecipients(source, Pipeline.ConnectorImplementation),
                                     t, this));
            }

            PostProcessMessage(m, originalSubject);

            Diagnostics.ProcessMessage(ConnectorImplementation.Connector,
                                              diagnosticInfo, this);

            // ManageTransport reports whether delivery was blocked during processing; only then is
            // the item deleted from the queue.
            if (t.DeliveryPrevented)
            {
                source.Delete();
            }
        }

        /// <summary>
        /// An entry ending in ".*" is a case-insensitive prefix after the two characters are
        /// stripped. For example, "IPM.Note.*" becomes "IPM.Note", which accepts "IPM.Note.Signed"
        /// and "IPM.Note" itself. Other entries need a case-insensitive exact match. When nothing
        /// matches, an informational operation is logged only if ShowUnhandledMessageClasses is on
        /// and quiet is false.
        /// </summary>
        private bool MessageClassPermitted(MailItem mailItem, bool quiet)
        {
            string unhandledMsgClass = mailItem.Message.MapiMessageClass;

            foreach (var messageClass in (ConnectorImplementation.Connector.Settings as Settings).HandledMessageClasses)
            {
                // Does message class ends with ".*"
                if (messageClass.EndsWith(".*"))
                {
                    // Strip .* and make sure message class the message class starts with the local part
                    if (mailItem.Message.MapiMessageClass
                        .StartsWith(messageClass.Substring(0, messageClass.Length - 2), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                else
                {
                    // Compare the two message class...
                    if (string.Compare(mailItem.Message.MapiMessageClass, messageClass, true) == 0)
                    {
                        return true;
                    }
                }
            }

            if ((ConnectorImplementation.Connector.Settings as Settings).ShowUnhandledMessageClasses &&
                !quiet)
            {
                var operation = Pipeline.OperationMaster.CreateNew(
                    $"Message '{mailItem.Message.Subject}' from {mailItem.Message.From.DisplayName} will not be processed because the message class ({unhandledMsgClass}) is not in the handled list.");

                operation.Info($"To process messages like this, click the settings tab and add the message class {mailItem.Message.MapiMessageClass} to the list of handled message classes");
                operation.SetComplete();
            }

            return false;
        }

        /// <summary>
        /// Returns true when any X-MELMETO-MD-CONFIG header on the root MIME part equals this
        /// connector's configuration id; headers carrying other ids do not count.
        /// </summary>
        private bool IsAlreadyProcessed(MailItem mailItem)
        {
            var headers = mailItem.Message.MimeDocument.RootPart.Headers.FindAll("X-MELMETO-MD-CONFIG");

            foreach (var header in headers)
            {
                if (header.Value == Pipeline.ConnectorImplementation.Connector.MelmetoConfiguration.Id.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends the header that IsAlreadyProcessed looks for. Headers from earlier
        /// configurations stay, because the new one is appended rather than replacing them. If the
        /// MIME document, root part or header list is null, nothing is stamped.
        /// </summary>
        private void MarkProcessed(PipelineSubmittedMessage message)
        {
            var mailMessage = message.Envelope.Message as Message;

            if (mailMessage.EmailMessage.MimeDocument != null &&
                mailMessage.EmailMessage.MimeDocument.RootPart != null &&
                mailMessage.EmailMessage.MimeDocument.RootPart.Headers != null)
            {
                Header header = Header.Create("X-MELMETO-MD-CONFIG");
                header.Value = Pipeline.ConnectorImplementation.Connector.MelmetoConfiguration.Id.ToString();
                mailMessage.EmailMessage.MimeDocument.RootPart.Headers.AppendChild(header);   
            }
        }

        /// <summary>
        /// Does nothing when the pipeline reported an exception. A wrapped envelope gets its
        /// original subject back and is only completed. An unwrapped one may record the original
        /// subject in a header, and is then completed, marked processed and offered to sent items,
        /// in that order.
        /// </summary>
        private void PostProcessMessage(PipelineSubmittedMessage message, string originalSubject)
        {
            if (message.Exception == null)
            {
                if (message.Envelope.Wrapped)
                {
                    message.Envelope.Message.Subject = originalSubject;

                    (message.Envelope.Message as Message).Complete();
                }
                else
                {
                    // The original-subject header is written at most once, and only when the
                    // pipeline changed the subject and sent items is enabled.
                    if (originalSubject != message.Envelope.Message.Subject &&
                        MailHelper.SentItemsFeatureEnabled(ConnectorImplementation.Connector) &&
                        message.Envelope.Message.Headers != null &&
                        message.Envelope.Message.Headers.GetValues("X-MELMETO-MD-ORIGINAL-SUBJECT") == null)
                    {
                        message.Envelope.Message.Headers.Add("X-MELMETO-MD-ORIGINAL-SUBJECT", originalSubject);
                    }

                    (message.Envelope.Message as Message).Complete();

                    MarkProcessed(message);

                    SubmitSentItems(message);
                }
            }
        }
        #endregion

        #region Event Stuff
        protected void HookEvents()
        {
            HookEvents(AgentEventType.All);
        }

        /// <summary>
        /// Each matching flag adds its handler once per call, so calling this twice with the same
        /// flag subscribes that handler twice.
        /// </summary>
        protected void HookEvents(AgentEventType eventTypes)
        {
            if ((eventTypes & AgentEventType.OnSubmitted) == AgentEventType.OnSubmitted)
            {
                OnSubmittedMessage += HandleSubmittedMessage;
            }

            if ((eventTypes & AgentEventType.OnCategorized) == AgentEventType.OnCategorized)
            {
                OnCategorizedMessage += HandleCategorizedMessage;
            }

            if ((eventTypes & AgentEventType.OnRouted) == AgentEventType.OnRouted)
            {
                OnRoutedMessage += HandleRoutedMessage;
            }
        }

        /// <summary>
        /// Submit-phase entry point. System-generated messages are skipped entirely. The agent is
        /// registered with AgentMonitor for the duration. Locks are released in reverse order
        /// through nested finally blocks. Exceptions inside the try are logged, and an exception
        /// while logging is itself swallowed.
        /// </summary>
        protected virtual void HandleSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            if (!MailHelper.IsSystemGeneratedMessage(e.MailItem.Message))
            {
                AgentMonitor.RegisterAgent(this);

                try
                {
                    try
                    {
                        Pipeline.EnsurePipelineAvailable();

                        Pipeline.PipelineLock.AcquireReaderLock(threadLockTimeout);
                        try
                        {
                            if (ConnectorImplementation.Connector.Settings.Enabled &&
                                MessageClassPermitted(e.MailItem, false))
                            {
                                // The categorizer lock is taken inside the reader lock and held
                                // for the whole submission, which includes the Categorizer.Lookup
                                // in SubmitSentItems.
                                ConnectorImplementation.Categorizer.LockCategorizer();

                                try
                                {
                                    SubmitMessageToPipeline(source,
                                                            e.MailItem,
                                                            Phase.Submit,
                                                            new FaultTolerance(Pipeline, this));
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
                    catch (Exception x)
                    {
                        try
                        {
                            Log.LogError(x, "Transport Agent Submission Handler");
                        }
                        catch (Exception) { }
                    }
                }
                finally
                {
                    AgentMonitor.UnregisterAgent(this);
                }
            }
        }

        /// <summary>
        /// Categorized-phase handler. Only wrapped envelopes are processed here, with Wrapped set
        /// and without the duplicate check, BCC step or diagnostics of the submit path. The class
        /// check is quiet, so an unhandled class is reported only by the submit handler. Every
        /// exception, including a lock timeout, is logged, and an exception while logging is
        /// itself swallowed.
        /// </summary>
        protected virtual void HandleCategorizedMessage(CategorizedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                if (!MailHelper.IsSystemGeneratedMessage(e.MailItem.Message) )
                {
                    Pipeline.PipelineLock.AcquireReaderLock(threadLockTimeout);

                    try
                    {
                        if (ConnectorImplementation.Connector.Settings.Enabled &&
                            MessageClassPermitted(e.MailItem, true))
                        {
                            ConnectorImplementation.Categorizer.LockCategorizer();

                            try
                            {
                                Envelope env = Envelope.Create(e.MailItem, source, Phase.PostCat);
                                if (env.Wrapped)
                                {
                                    string originalSubject = e.MailItem.Message.Subject;

                                    var m = new PipelineSubmittedMessage(env, GetBifurcationInstance(e.MailItem))
                                    {
                                        FaultTolerator = new FaultTolerance(Pipeline, this)
                                    };

                                    m.Wrapped = true;

                                    var t = new ManageTransport(source);

                                    Pipeline.Process(m,
                                                     new SubmittedMessageEventArgs(
                                                         PipelineConsumer,
                                                         m,
                                                         new ManageRecipients(source, Pipeline.ConnectorImplementation),
                                                         t,
                                                         this));

                                    PostProcessMessage(m, originalSubject);

                                    if (t.DeliveryPrevented)
                                    {
                                        source.Delete();
                                    }
                                }

                                // Completes the envelope whether or not it was wrapped, after any
                                // processing above.
                                env.Complete();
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
            }
            catch (Exception x)
            {
                try
                {
                    Log.LogError(x, "Transport Agent Categorized Handler");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Empty: hooking OnRouted through HookEvents has no effect unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void HandleRoutedMessage(RoutedMessageEventSource source, QueuedMessageEventArgs e)
        {
        }

        #endregion

        #region IMailServer Impl

        /// <summary>
        /// Converts the message with GetExchangeMessage and submits it through the SmtpServer this
        /// agent was created with.
        /// </summary>
        void IMailServer.Send(IMessage message)
        {
            var em = GetExchangeMessage(message);
            SmtpServer.SubmitMessage((EmailMessage)em);
        }
        #endregion
    }

    /// <summary>
    /// The routing agent of a single, non-hosted installation: one pipeline, all three events.
    /// </summary>
    public class Agent : AgentBase
    {
        public Agent(SmtpServer server) : base(server)
        {
        }

        public Agent(ProcessingPipeline pipeline, SmtpServer server) : base(server)
        {
            try
            {
                Pipeline = pipeline;
                // Without a pipeline no handlers are attached, so this agent never sees a message.
                if (Pipeline != null)
                    HookEvents();
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Creating Transport Agent");
            }
        }
    }

    /// <summary>
    /// Stores the tenant pipelines. Subclasses choose one per message and assign it to Pipeline
    /// before calling the base handlers.
    /// </summary>
    public abstract class HostedAgent : AgentBase
    {
        #region Properties
        protected IEnumerable<PipelineContext> HostedPipelines { get; set; }
        #endregion

        #region Construction
        /// <summary>
        /// Leaves HostedPipelines null and hooks no events, so an agent built this way never
        /// receives messages.
        /// </summary>
        public HostedAgent(SmtpServer server) : base(server)
        {
        }

        public HostedAgent(IEnumerable<PipelineContext> hostedPipelines, SmtpServer server) : base(server)
        {
            try
            {
                HostedPipelines = hostedPipelines;
                // Only the submitted and categorized events are hooked. If this fails, the error
                // is logged and the agent is still constructed.
                HookEvents(AgentEventType.OnSubmitted | AgentEventType.OnCategorized);
            }
            catch (Exception x)
            {
                Log.LogError(x, "Creating Hosted Transport Agent");
            }
        }
        #endregion
    }
}
