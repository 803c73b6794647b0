using System;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Diagnostics;
using Melmeto.Messaging.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport;


namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// The entry point of the transport agent.
    /// <para>
    /// This class listens and responds the to events and creates enough
    /// objects to ensure the agent loads. It also ensures the product adaptor 
    /// loads.
    /// </para>
    /// </summary>
    public class Factory : RoutingAgentFactory
    {

        /// <summary>
        /// Gets the Message Rules connector guid.
        /// </summary>
        /// <value>The Message Rules connector guid.</value>
        protected virtual Guid ConnectorGuid { get { return Implementation.MRDefaultGuid; } }

        /// <summary>
        /// Public constructor - Creates a new instance of the <see cref="Factory"/> class.
        /// </summary>
        public Factory()
        {
            // Acquire failures are logged and not thrown, so the factory still constructs and
            // Exchange can load it.
            try
            {
                AgentContext.Acquire(ConnectorGuid);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Creating Transport Agent Factory");
            }
        }

        /// <summary>
        /// Cleanly shuts down the factory - releases reference to the Melmeto component assemblies.
        /// </summary>
        public override void Close()
        {
            try
            {
                // Release errors are swallowed, so Close never throws.
                AgentContext.Release(ConnectorGuid);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Agent"/> class and injects it into the processing pipeline
        /// </summary>
        /// <param name="server">The Exchange SMTP server.</param>
        /// <returns>an <see cref="RoutingAgent"/></returns>
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            try
            {
                // If the pipeline cannot be obtained or cast, the fallback below still returns an
                // agent, so Exchange gets a routing agent either way.
                return new Agent((ProcessingPipeline)AgentContext.GetPipeline(ConnectorGuid), server);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Creating Transport Routing Agent");
                return new Agent(server);
            }
        }
    }
}
