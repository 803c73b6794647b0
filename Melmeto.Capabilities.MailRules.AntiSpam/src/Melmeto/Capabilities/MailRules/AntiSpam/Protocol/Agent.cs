/*
 * Receives SMTP events on the mail server and passes each one to the anti-spam providers. When
 * built with a pipeline, it subscribes to seven receive events and sends them all through
 * InvokeProviderEvent. Every classification provider sees every event. Rules providers run only at
 * end of data, after classification, and stop at the first Reject decision. End of data is further
 * limited to external, non-system messages. A tracking operation is opened per event when logging
 * is on, and always for end-of-data and reject events.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Protocol
{
    using System.Collections.Generic;
    using Diagnostics;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
    using Melmeto.Connectors.MailRules;
    using Melmeto.Connectors.MailRules.Exchange;
    using Melmeto.PolicyProcessingEngine.Pipeline;
    using Microsoft.Exchange.Data.Transport;
    using Microsoft.Exchange.Data.Transport.Email;
    using Microsoft.Exchange.Data.Transport.Smtp;

    /// <summary>
    /// Smtp receive agent.
    /// </summary>
    public class Agent : Microsoft.Exchange.Data.Transport.Smtp.SmtpReceiveAgent
    {
        #region Properties

        /// <summary>
        /// Gets the processing pipeline.
        /// </summary>
        /// <value>
        /// The processing pipeline configuration.
        /// </value>
        public ProcessingPipeline Pipeline
        {
            // Null when the server-only constructor is used; then no event handlers are attached.
            // OperationMaster dereferences it.
            get;
            private set;
        }

        /// <summary>
        /// Gets the server.
        /// </summary>
        /// <value>
        /// The server.
        /// </value>
        public SmtpServer SmtpServer
        {
            get;
            private set;
        }

        /// <summary>
        /// The classification providers.
        /// </summary>
        public IEnumerable<ClassificationProvider> ClassificationProviders
        {
            // Enumerated again on every handled event; it is expected to be set whenever the
            // pipeline is valid.
            get;
            private set;
        }

        /// <summary>
        /// The rules providers.
        /// </summary>
        public IEnumerable<RulesProvider> RulesProviders
        {
            // Used only for end-of-data events, in enumeration order, until one returns ProcessNoMoreRules.
            get;
            private set;
        }

        /// <summary>
        /// Gets the operation master.
        /// </summary>
        /// <value>
        /// The operation master.
        /// </value>
        private OperationMaster OperationMaster
        {
            // Only usable when Pipeline has been set; InvokeProviderEvent reaches it only after
            // the pipeline-gated handler attachment.
            get { return this.Pipeline.OperationMaster; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [log enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [log enabled]; otherwise, <c>false</c>.
        /// </value>
        private bool LogEnabled
        {
            // When false, only OnEndOfData and OnReject get a tracking operation; the other events
            // run without one.
            get;
            set;
        }

        #endregion

        #region ReceiveAgent

        /// <summary>
        /// Initializes a new instance of the <see cref="Agent"/> class.
        /// </summary>
        /// <param name="server">The server.</param>
        public Agent(SmtpServer server)
        {
            // On its own this constructor leaves the pipeline and providers unset and attaches no
            // handlers, so the agent does not react to any event.
            this.SmtpServer = server;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Agent"/> class.
        /// </summary>
        /// <param name="pipeline">The pipeline.</param>
        /// <param name="classificationProviders">The classification providers.</param>
        /// <param name="rulesProviders">The rules providers.</param>
        /// <param name="server">The server.</param>
        /// <param name="logEnabled">if set to <c>true</c> [log enabled].</param>
        public Agent(ProcessingPipeline pipeline, IEnumerable<ClassificationProvider> classificationProviders, IEnumerable<RulesProvider> rulesProviders, SmtpServer server, bool logEnabled)
            : this(server)
        {
            // Construction errors are logged, not thrown, so the agent object is still created. A
            // failure before the last step leaves LogEnabled false.
            try
            {
                this.Pipeline = pipeline;
                this.ClassificationProviders = classificationProviders;
                this.RulesProviders = rulesProviders;

                // Handlers are attached only when a pipeline is present, because
                // InvokeProviderEvent reads Pipeline.IsValid and its operation master.
                if (this.Pipeline != null)
                {
                    this.OnConnect += new ConnectEventHandler(this.Agent_OnConnect);
                    this.OnMailCommand += new MailCommandEventHandler(this.Agent_OnMailCommand);
                    this.OnRcptCommand += new RcptCommandEventHandler(this.Agent_OnRcptCommand);
                    this.OnEndOfHeaders += new EndOfHeadersEventHandler(this.Agent_OnEndOfHeaders);
                    this.OnEndOfData += new EndOfDataEventHandler(this.Agent_OnEndOfData);
                    this.OnReject += new RejectEventHandler(this.Agent_OnReject);
                    this.OnDisconnect += new DisconnectEventHandler(this.Agent_OnDisconnect);
                }

                this.LogEnabled = logEnabled;
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex, "Creating SMTP Agent");
            }
        }

        #region Events

        #region Incomming

        /// <summary>
        /// Agent's OnConnect event handler.
        /// </summary>
        /// <param name="source">The ConnectEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The ConnectEventArgs object that contains event data.</param>
        private void Agent_OnConnect(ConnectEventSource source, ConnectEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnConnect, source, e);
        }

        /// <summary>
        /// Agent's OnMailCommand event handler.
        /// </summary>
        /// <param name="source">The ReceiveCommandEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The MailCommandEventArgs object that contains event data.</param>
        private void Agent_OnMailCommand(ReceiveCommandEventSource source, MailCommandEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnMailCommand, source, e);
        }

        /// <summary>
        /// Agent's OnRcptCommand event handler.
        /// </summary>
        /// <param name="source">The RcpCommandEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The RcptCommandEventArgs object that contains event data.</param>
        private void Agent_OnRcptCommand(ReceiveCommandEventSource source, RcptCommandEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnRcptCommand, source, e);
        }

        /// <summary>
        /// Agent's OnEndOfHeaders event handler.
        /// </summary>
        /// <param name="source">The MessageCommandEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The EndOfHeadersEventArgs object that contains event data.</param>
        private void Agent_OnEndOfHeaders(ReceiveMessageEventSource source, EndOfHeadersEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnEndOfHeaders, source, e);
        }

        /// <summary>
        /// Agent's OnEndOfData event handler.
        /// </summary>
        /// <param name="source">The MessageCommandEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The EndOfDataEventArgs object that contains event data.</param>
        private void Agent_OnEndOfData(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            // End of data reaches the providers only for messages that pass IsValidMessage; e is
            // checked for null first because its MailItem is read.
            if (e != null && IsValidMessage(source, e.MailItem.Message, e.SmtpSession))
            {
                this.InvokeProviderEvent(SmtpEvent.OnEndOfData, source, e);
            }
        }

        /// <summary>
        /// Agent's OnReject event handler.
        /// </summary>
        /// <param name="source">The RejectEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The RejectEventArgs object that contains event data.</param>
        private void Agent_OnReject(RejectEventSource source, RejectEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnReject, source, e);
        }

        /// <summary>
        /// Agent's OnDisconnect event handler.
        /// </summary>
        /// <param name="source">The DisconnectEventSource object that holds context information
        /// for the event.</param>
        /// <param name="e">The DisconnectEventArgs object that contains event data.</param>
        private void Agent_OnDisconnect(DisconnectEventSource source, DisconnectEventArgs e)
        {
            this.InvokeProviderEvent(SmtpEvent.OnDisconnect, source, e);
        }

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Forwards the event handling to the providers, can filter some events first
        /// </summary>
        /// <param name="smtpEvent">The SMTP event.</param>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="Microsoft.Exchange.Data.Transport.Smtp.ReceiveEventArgs"/> instance containing the event data.</param>
        private void InvokeProviderEvent(SmtpEvent smtpEvent, object source, ReceiveEventArgs e)
        {
            // Stays null when no operation is wanted or its creation fails; every later use checks
            // for null.
            Operation operation = null;

            if (this.LogEnabled ||
                smtpEvent == SmtpEvent.OnEndOfData ||
                smtpEvent == SmtpEvent.OnReject)
            {
                try
                {
                    string operationName;
                    try
                    {
                        operationName = string.Format("SMTP Event: {0}. From: {1}", smtpEvent.ToString(), e.SmtpSession.LastExternalIPAddress.ToString());
                    }
                    catch
                    {
                        try
                        {
                            operationName = string.Format("SMTP Event: {0}. From: {1}", smtpEvent.ToString(), e.SmtpSession.RemoteEndPoint.ToString());
                        }
                        catch
                        {
                            operationName = string.Format("SMTP Event: {0}", smtpEvent.ToString());
                        }
                    }
                    // Any failure while creating the operation is swallowed, so tracking problems
                    // never stop provider processing.
                    operation = this.OperationMaster.CreateNew(operationName);
                }
                catch
                { }
            }

            // Providers run only when both arguments are present and the pipeline reports itself
            // valid.
            if (e != null && source != null && this.Pipeline.IsValid)
            {
                // The agent stays registered with the monitor only while providers run; the
                // finally block always unregisters it.
                AgentMonitor.RegisterAgent(this);

                // A MessageRejectedException from any provider silently ends processing for this
                // event. Any other exception is logged and recorded on the operation. Neither
                // reaches the transport.
                try
                {
                    // Every classification provider gets the event in enumeration order, each with
                    // its own detail entry when an operation exists.
                    foreach (ClassificationProvider provider in this.ClassificationProviders)
                    {
                        OperationDetail providerOperation = null;
                        if (operation != null)
                        {
                            providerOperation = operation.Info(string.Format("Classification: {0}", provider.Title));
                        }

                        provider.OnSmtpAgentEvent(smtpEvent, this, source, e, providerOperation);
                    }

                    // Rules providers run only at end of data and only after all classification
                    // providers have handled the event.
                    if (smtpEvent == SmtpEvent.OnEndOfData)
                    {
                        foreach (RulesProvider provider in this.RulesProviders)
                        {
                            OperationDetail providerOperation = null;
                            if (operation != null)
                            {
                                providerOperation = operation.Info(string.Format("Rules: {0}", provider.Title));
                            }

                            bool isOnAllowList = false;
                            // Here smtpEvent is OnEndOfData, which only Agent_OnEndOfData raises
                            // with EndOfDataEventArgs, so this cast gives a non-null value.
                            EndOfDataEventArgs endOfDataEventArgs = e as EndOfDataEventArgs;
                            // The allow-list flag is read from the mail item's properties for each
                            // rules provider; a missing or non-bool value counts as not on the
                            // list.
                            if (endOfDataEventArgs.MailItem.Properties.ContainsKey(AntiSpamProperties.ExchangeIsOnAllowList) &&
                                endOfDataEventArgs.MailItem.Properties[AntiSpamProperties.ExchangeIsOnAllowList] is bool)
                            {
                                isOnAllowList = (bool)endOfDataEventArgs.MailItem.Properties[AntiSpamProperties.ExchangeIsOnAllowList];
                            }

                            // A ProcessNoMoreRules decision skips the remaining rules providers; other
                            // decisions move on to the next one.
                            if (provider.OnEndOfDataEvent(this, source as ReceiveMessageEventSource, e as EndOfDataEventArgs, isOnAllowList, providerOperation) == NextRuleAction.ProcessNoMoreRules)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (MessageRejectedException)
                {
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        Log.LogError(ex, string.Format("Smtp Receive Agent {0} Handler", smtpEvent.ToString()));
                        if (operation != null)
                        {
                            operation.Error(ex.Message, ex.ToString());
                        }
                    }
                    catch (System.Exception)
                    { }
                }
                finally
                {
                    AgentMonitor.UnregisterAgent(this);
                    // The operation is completed unless the catch block has already put it in the
                    // Error state.
                    if (operation != null && operation.CurrentState != Operation.State.Error)
                    {
                        operation.SetComplete();
                    }
                }
            }
            else if (operation != null)
            {
                operation.SetComplete();
            }
        }

        /// <summary>
        /// Determines whether the specified message is valid.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="message">The message.</param>
        /// <param name="session">The session.</param>
        /// <returns>
        /// 	<c>true</c> if the specified source is valid; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidMessage(object source, EmailMessage message, SmtpSession session)
        {
            // True only for a non-null source and message, on an external connection, and when the
            // message is not a system message.
            if (source != null && session.IsExternalConnection && message != null && !message.IsSystemMessage)
            {
                return true;
            }

            return false;
        }
        #endregion

        #endregion
    }
}
