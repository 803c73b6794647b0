/*
 * Base for hosted transport agent factories. Each instance calls Acquire on the shared hosted
 * context for its ConnectorGuid when it is built and calls Release in Close, so pipeline setup and
 * teardown follow factory creation and closing.
 */
using System;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Common;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.DirectoryServices;
using Melmeto.Common.Gallery;
using System.Net.Sockets;
using Melmeto.Connectors.MailRules.Conditions;
using System.Security.Permissions;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Diagnostics.Persistance;
using Melmeto.Diagnostics;
using System.DirectoryServices;
using System.Security.Cryptography.X509Certificates;
using Melmeto.Connectors.MailRules.Exchange;

namespace Melmeto.Connectors.MailRules.Transport
{
    public abstract class HostedFactory : Factory
    {
        public HostedFactory() : base()
        {
            try
            {
                // A failure here is logged and the factory is still constructed, so setup errors
                // never leave this constructor.
                HostedAgentContext.Acquire(this.ConnectorGuid);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed Creating Transport Agent Hosted Factory");
            }
        }

        public override void Close()
        {
            try
            {
                // Any exception from Release is logged and not rethrown, and a failure to log it
                // is discarded, so Close always returns normally.
                HostedAgentContext.Release(this.ConnectorGuid);
            }
            catch(Exception ex)
            {
                try
                {
                    Log.LogError(ex, "Failed Closing Transport Agent Hosted Factory");
                }
                catch (Exception) { }
            }
   
        }

    }
}
