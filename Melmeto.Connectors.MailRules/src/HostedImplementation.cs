/*
 * Initialises a connector that runs in hosted mode. It finds the hosted configuration for this
 * connector's configuration ID and builds a categorizer rooted at that organisation's directory
 * entry. It then hands the categorizer to the policies before their conditions are initialised.
 */
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices;
using Melmeto.Common;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Common;
using System.Net.Mail;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using System.DirectoryServices;
using Melmeto.PolicyProcessingEngine.ConfigurationService;

namespace Melmeto.Connectors.MailRules
{
    public class HostedImplementation : Implementation
    {
        public override void Initialize(IPolicyProcessor policyProcessor, List<PolicyImplementation> policyImplementations)
        {
            HostedConfiguration cfg = policyProcessor.HostedProvider.FindHostedConfiguration(this.Connector.MelmetoConfiguration.Id);

            // The duration setting is multiplied by 60,000, so a value of 30 gives 1,800,000.
            this.Categorizer = new Melmeto.Connectors.MailRules.Transport.Categorizer(
                LocalDirectoryEntry.Create(cfg.Root),
                Settings.CategorizerCacheSize,
                Settings.CategorizerCacheDuration*60*1000,
                policyProcessor.OperationMaster);

                this.PropagateCategorizer(policyImplementations);
                // Runs after propagation, so the conditions are initialised once the categorizer
                // has already been handed to them.
                this.InitializeConditions(policyImplementations);
        }
    }
}
