/*
 * Transport-side agent that passes submitted and routed message events to each classification
 * provider in turn. For each event it may open a logging operation, then skips system-generated
 * messages. Otherwise it registers itself with AgentMonitor while the providers run and
 * unregisters in a finally block. A provider exception is logged and ends the loop for that
 * message, but never reaches the transport. The pipeline comes from the base class through the
 * constructor that takes one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Routing;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules.Exchange;
using System.Linq;
using Melmeto.Connectors.MailRules;
using Melmeto.Diagnostics;
using Microsoft.Win32;
using Microsoft.Exchange.Data;
using Melmeto.Licensing;
using Microsoft.Exchange.Data.Transport.Email;
using Melmeto.Common;
using System.Net.Sockets;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Transport
{
    /// <summary>
    /// The custom agent extender responsible for processing all
    /// received messages if the necessary messages have been subscribed
    /// to.
    /// </summary>
    public class Agent : Connectors.MailRules.Transport.Agent
    {
        #region Properties

        /// <summary>
        /// Classification Providers
        /// </summary>
        private IEnumerable<ClassificationProvider> ClassificationProviders { get; set; }

        /// <summary>
        /// Gets the operation master.
        /// </summary>
        /// <value>The operation master.</value>
        private OperationMaster OperationMaster
        {
            get
            {
                // Used only when logging is on; it relies on the pipeline passed to the base by
                // the four-argument constructor.
                return Pipeline.OperationMaster;
            }
        }

        /// <summary>
        /// Enabled logging
        /// </summary>
        private bool LogEnabled
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the Agent class.
        /// </summary>
        /// <param name="smtpServer">The SMTP server that owns this agent.</param>
        public Agent(SmtpServer smtpServer) : base(smtpServer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Agent class.
        /// </summary>
        /// <param name="processingPipeline">The installation.</param>
        /// <param name="classificationProviders">The mapping rule processors.</param>
        /// <param name="smtpServer">The SMTP server that owns this agent.</param>
        /// <param name="logEnabled">If set to <c>true</c>, logging enabled.</param>
        public Agent(
            ProcessingPipeline processingPipeline, 
            IEnumerable<ClassificationProvider> classificationProviders, 
            SmtpServer smtpServer, 
            bool logEnabled)
            : base(processingPipeline, smtpServer)
        {
            // The list is shared, not copied, so every agent made from the same list sees the same
            // provider instances.
            this.ClassificationProviders = classificationProviders;
            this.LogEnabled = logEnabled;
        }

        /// <summary>
        /// Handles the submitted message.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected override void HandleSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            // Submitted and routed events share one handler; the event kind tells the providers
            // which one fired.
            InvokeClassificationProviderEvent(TransportEvent.OnSubmittedMessage, source, e);
        }

        /// <summary>
        /// Handles the routed message.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected override void HandleRoutedMessage(RoutedMessageEventSource source, QueuedMessageEventArgs e)
        {
            // Same path as the submitted handler, with only the event kind changed.
            InvokeClassificationProviderEvent(TransportEvent.OnRoutedMessage, source, e);
        }

        /// <summary>
        /// Gets the pipeline.
        /// </summary>
        /// <returns></returns>
        internal ProcessingPipeline GetPipeline()
        {
            // Gives other types in the assembly access to the base class's pipeline.
            return Pipeline;
        }

        #region Helper Methods

        /// <summary>
        /// Invokes the classification provider event.
        /// </summary>
        /// <param name="transportEvent">The agent event.</param>
        /// <param name="source">The source.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void InvokeClassificationProviderEvent(TransportEvent transportEvent, object source, QueuedMessageEventArgs e)
        {
            // Create operation
            Operation op = null;
            if (LogEnabled)
            {
                // Used in the log title when the mail item has no sender address.
                String sender = "UNKNOWN";
                if (e.MailItem.FromAddress != null)
                {
                    sender = e.MailItem.FromAddress.ToString();
                }
                // The title holds the event name, subject and sender, e.g. "Transport Event:
                // OnRoutedMessage. Message <Hi> from 'a@b'.".
                op = OperationMaster.CreateNew(String.Format("Transport Event: {0}. Message <{1}> from '{2}'.", 
                    transportEvent.ToString(), e.MailItem.Message.Subject, sender));
            }

            try
            {
                // Only if not a system generated message
                if (!MailHelper.IsSystemGeneratedMessage(e.MailItem.Message))
                {
                    // Registration happens only for messages that are not system-generated, and
                    // the finally below always undoes it, even if a provider throws.
                    AgentMonitor.RegisterAgent(this);
                    try
                    {
                        // One provider throwing ends the loop, so later providers are not called
                        // for this message; the error is logged and the event still returns
                        // normally.
                        try
                        {
                            // Create an agent providers
                            foreach (ClassificationProvider classificationProvider in ClassificationProviders)
                            {
                                OperationDetail opClassification = null;
                                if (op != null)
                                {
                                    opClassification = op.Info(string.Format("Classification: {0}", classificationProvider.Title));
                                }

                                classificationProvider.OnTransportAgentEvent(transportEvent, this, source, e, opClassification);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Guards the logging itself so a failure while reporting the error
                            // cannot escape past the unregister.
                            try
                            {
                                Log.LogError(ex, "Transport Agent Provider Submission Handler");
                                if (op != null)
                                {
                                    op.Error(ex.Message, ex.ToString());
                                }
                            }
                            catch (Exception)
                            {
                                // Nothing to do here but provide safe clean up...
                            }
                        }
                    }
                    finally
                    {
                        AgentMonitor.UnregisterAgent(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the provider loop, such as the system-message check or
                // registration, so the transport never sees them.
                Log.LogError(ex, "Transport Agent Submission Handler");
                if (op != null)
                {
                    op.Error(ex.Message, ex.ToString());
                }
            }
            finally
            {
                // The operation is marked complete unless an error already put it in the Error
                // state.
                if (op != null && op.CurrentState != Operation.State.Error)
                {
                    op.SetComplete();
                }
            }
        }
        #endregion
    }
}
