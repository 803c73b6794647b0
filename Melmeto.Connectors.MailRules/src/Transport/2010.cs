/*
 * Hosted agent that chooses the pipeline by the mail item's tenant id instead of categorizing
 * users. Both overridden handlers look up the pipeline whose TenantId equals the item's, assign it
 * to Pipeline and delegate to the base handler, logging any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.PolicyProcessingEngine;

using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Connectors.MailRules.Transport
{
    public class Hosted2010Agent : HostedAgent
    {
        #region Construction
        public Hosted2010Agent(SmtpServer server) : base(server)
        {
        }

        public Hosted2010Agent(IEnumerable<PipelineContext> hostedPipelines, SmtpServer server) : base(hostedPipelines, server)
        {
        }
        #endregion

        #region HostedAgent Methods
        protected override void HandleCategorizedMessage(CategorizedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                // Exceptions from the lookup or the base handler are caught below and logged.
                PipelineContext pipeline = GetMessagePipeline(GetTenantId(e.MailItem));
                if (pipeline != null)
                {
                    Pipeline = pipeline.Pipeline;
                    base.HandleCategorizedMessage(source, e);
                }
            }
            catch (Exception x)
            {
                try
                {
                    Log.LogError(x, "Hosted Transport Agent Categorized Handler");
                }
                catch (Exception) { }
            }
        }

        protected override void HandleSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            try
            {
                // If no pipeline matches the tenant, the lookup throws, so the message is logged
                // as an error and skipped.
                PipelineContext pipeline = GetMessagePipeline(GetTenantId(e.MailItem));
                if (pipeline != null)
                {
                    Pipeline = pipeline.Pipeline;
                    base.HandleSubmittedMessage(source, e);
                }
            }
            catch (Exception x)
            {
                try
                {
                    Log.LogError(x, "Hosted Transport Agent Submission Handler");
                }
                catch (Exception) { }
            }
        }
        #endregion

        #region Utility Methods
        private PipelineContext GetMessagePipeline(Guid tenantId)
        {
            // First throws InvalidOperationException when no pipeline has the tenant id. This
            // includes Guid.Empty returned from a failed read.
            return HostedPipelines.First(pc => { return pc.TenantId.Equals(tenantId);});
        }

        /// <summary>
        /// Reads a TenantId property by reflection on the runtime type. A missing property, a null
        /// value or any exception (including a non-Guid value failing the cast) yields Guid.Empty.
        /// </summary>
        private Guid GetTenantId(MailItem mailItem)
        {
            Guid value = Guid.Empty;
            try
            {
                Type t = mailItem.GetType();
                System.Reflection.PropertyInfo pInfo = t.GetProperty("TenantId");
                if (pInfo != null)
                {
                    object oValue = pInfo.GetValue(mailItem, null);
                    if (oValue != null)
                    {
                        value = (Guid) oValue;
                    }
                }
            }
            catch
            {
            }
            return value;
        }

        #endregion
    }

    public class Hosted2010Factory : HostedFactory
    {
        #region RoutingAgentFactory Methods
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            try
            {
                // If loading the pipelines fails, the error is logged and an agent without
                // pipelines is returned; it hooks no events.
                return new Hosted2010Agent(HostedAgentContext.GetPipelines(ConnectorGuid), server);
            }
            catch (Exception x)
            {
                Log.LogError(x, "Failed Creating Hosted Transport Hosted 2010 Agent");
                return new Hosted2010Agent(server);
            }
        }
        #endregion
    }
}
