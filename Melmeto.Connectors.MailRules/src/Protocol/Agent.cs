/*
 * SMTP receive agent that registers itself with AgentMonitor while it handles messages that arrive
 * over external connections. The two-argument constructor subscribes to the RCPT and end-of-data
 * events only when it gets a pipeline; the server-only constructor leaves the agent passive. Both
 * handlers apply the same filter, then register the agent and unregister it in a finally block, so
 * the monitor does not keep the agent after the handler returns.
 */
using System;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Email;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules.Conditions.Sender;

namespace Melmeto.Connectors.MailRules.Protocol
{
    /// <summary>
    /// This class implements SmtpAgent that gets called after the SmtpAgentFactory has
    /// constructed the Agent object.
    /// </summary>
    public class Agent : SmtpReceiveAgent
    {     
        /// <summary>
        /// The instance of a processing pipeline configured with the required conditions and actions to handle signature as required.
        /// </summary>
        public ProcessingPipeline Pipeline { get; private set; }

        public SmtpServer SmtpServer { get; private set; }

        /// <summary>
        /// Constructor for the Agent object
        /// </summary>
        /// <param name="server"> The SmtpServer object that is passed in.</param>
        public Agent(SmtpServer server)
        {
            SmtpServer = server;            
        }

        /// <summary>
        /// Any exception here is logged and swallowed, so Exchange still receives an agent,
        /// possibly one with no event subscriptions.
        /// </summary>
        public Agent(ProcessingPipeline pipeline, SmtpServer server)
            : this(server)
        {
            try
            {                
                Pipeline = pipeline;

                // A null pipeline leaves both events unsubscribed, which gives the same behaviour
                // as the server-only constructor.
                if (Pipeline != null)
                {                    
                    this.OnRcptCommand += new RcptCommandEventHandler(Agent_OnRcptCommand);
                    this.OnEndOfData += new EndOfDataEventHandler(Agent_OnEndOfData);
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Creating SMTP Agent");
            }
        }

        ///<summary>
        /// At the end of the SMTP data registers the agent with the monitor for a valid external message
        ///</summary>
        private void Agent_OnEndOfData(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            // e.MailItem must be non-null, because its Message is read before IsValidMessage tests
            // anything.
            if (e != null && IsValidMessage(source, e.MailItem.Message, e.SmtpSession))
            {
                AgentMonitor.RegisterAgent(this);

                try
                {
                }
                finally
                {
                    AgentMonitor.UnregisterAgent(this);
                }
            }
        }

        ///<summary>
        /// On each RCPT command registers the agent with the monitor for a valid external message
        ///</summary>
        private void Agent_OnRcptCommand(ReceiveCommandEventSource source, RcptCommandEventArgs e)
        {
            if (e != null && IsValidMessage(source, e.MailItem.Message, e.SmtpSession))
            {
                AgentMonitor.RegisterAgent(this);

                try
                {
                }
                finally
                {
                    AgentMonitor.UnregisterAgent(this);
                }
            }
        }

        private bool IsValidMessage(object source, EmailMessage message, SmtpSession session)
        {
            // Short-circuits in order: a null source stops before the session is read, and an
            // internal connection stops before the system-generated check runs.
            return source != null && session.IsExternalConnection && !MailHelper.IsSystemGeneratedMessage(message);
        }
    }
}
