/*
 * Exchange uses this factory to build the receive agents. AgentContext.Acquire in the constructor
 * is paired with AgentContext.Release in Close, and CreateAgent reads AgentContext.GetPipeline
 * between those two calls. If building an agent fails, it returns an agent with no event handlers
 * instead of throwing.
 */
using System;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Email;
using System.Diagnostics;
using Melmeto.Connectors.MailRules.Conditions;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Win32;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules.Conditions.Sender;

namespace Melmeto.Connectors.MailRules.Protocol
{
    /// <summary>
    /// This class implements SmtpAgentFactory which is the starting point for the agent.
    /// </summary>
    public class Factory : SmtpReceiveAgentFactory
    {
        public Factory()
        {
            try
            {
                AgentContext.Acquire(Implementation.MRDefaultGuid);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Creating SMTP Receive Agent Factory");
            }
        }

        /// <summary>
        /// This method gets called to close the agent. It will be called by Exchange when it is time to clean up.
        /// </summary>
        public override void Close()
        {
            try
            {
                // Exceptions are swallowed, so Close always returns normally to Exchange.
                AgentContext.Release(Implementation.MRDefaultGuid);
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// This method will be called by Exchange to create an instance of the Agent class.
        /// </summary>
        /// <param name="server">The SmtpServer object is passed in. For more information check the Exchange developer documentation</param>
        /// <returns>This method returns an object of the SmtpReceiveAgent type. In our case it will be an instance of the Agent</returns>
        public override SmtpReceiveAgent CreateAgent(SmtpServer server)
        {
            try
            {
                // A null pipeline passes through the cast as null and yields an agent with no
                // subscriptions. A pipeline of another type throws InvalidCastException and takes
                // the fallback below.
                return new Agent((ProcessingPipeline)AgentContext.GetPipeline(Implementation.MRDefaultGuid), server);
            }
            catch (Exception ex)
            {
                // The first argument is the event source name, so the error is written under the
                // source "Application" rather than through Log.
                EventLog.WriteEntry("Application", ex.ToString(), EventLogEntryType.Error);

                return new Agent(server);
            }
        }
    }
}
