/*
 * Builds SMTP receive agents bound to the connector named by ConnectorGuid. The constructor
 * acquires the shared agent context, takes its processing pipeline, subscribes to the pipeline's
 * teardown and reads a logging flag from the registry. Classification and rules provider lists are
 * built lazily on the first CreateAgent, only when the connector is licensed, and are then cached
 * and shared by every agent created afterwards. Classification providers that take SMTP events get
 * an Initialize event when cached and a Close event on teardown or Close. Teardown also empties
 * both caches so the next agent picks up the new configuration, and Close releases the context the
 * constructor acquired.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melmeto.Diagnostics;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.Connectors.MailRules;
using Microsoft.Exchange.Data.Transport;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Microsoft.Exchange.Data.Transport.Routing;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Win32;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Protocol
{
    /// <summary>
    /// The Melmeto factory class
    /// </summary>
    public class Factory : SmtpReceiveAgentFactory
    {
        #region Fields

        /// <summary>
        /// Processing pipeline
        /// </summary>
        private ProcessingPipeline pipeline;

        /// <summary>
        /// Logging enabled
        /// </summary>
        private bool logEnabled;

        /// <summary>
        /// Classification Providers
        /// </summary>
        private IEnumerable<ClassificationProvider> classificationProviders;

        /// <summary>
        /// Rules Providers
        /// </summary>
        private IEnumerable<RulesProvider> rulesProviders;

        /// <summary>
        /// Guards building, closing and clearing of both provider lists
        /// </summary>
        private readonly object providersLock = new object();

        #endregion

        /// <summary>
        /// Initializes a new instance of the Factory class.
        /// </summary>
        public Factory()
        {
            // Any failure here is logged and swallowed so the factory still constructs; pipeline
            // may then stay null, and CreateAgent falls back to the server-only Agent.
            try
            {
                // The Acquire here and the Release in Close must use the same ConnectorGuid, so a
                // derived factory must return a stable value from that property.
                AgentContext.Acquire(ConnectorGuid);
                pipeline = AgentContext.GetPipeline(ConnectorGuid);
                if (pipeline != null)
                {
                    // The handler drops the cached providers when the pipeline is rebuilt; Close
                    // removes this subscription again.
                    pipeline.TearingDownPipeline += new EventHandler(Factory_TearingDownPipeline);
                }

                // Logging stays off unless the key exists and the value is a nonzero int; a
                // missing value falls back to 0, and a value of another type fails the cast and
                // lands in the catch below.
                using (RegistryKey key = Information.ReadOnlyLocalMachineRegistryCommon)
                {
                    if (key != null)
                    {
                        logEnabled = ((int)key.GetValue("LogEnabled", 0) != 0);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Creating SMTP Receive Agent Factory");
            }
        }

        /// <summary>
        /// Gets the providers.
        /// </summary>
        /// <value>The providers.</value>
        private IEnumerable<ClassificationProvider> ClassificationProviders
        {
            get
            {
                lock (providersLock)
                {
                // Null means not built yet: on first access, and again after teardown has cleared
                // it. An empty list is cached as well, so an unlicensed connector keeps yielding
                // no providers until the next teardown.
                if (classificationProviders == null)
                {
                    List<ClassificationProvider> providers = new List<ClassificationProvider>();

                    // Create operation
                    Operation op = null;
                    if (logEnabled)
                    {
                        // op stays null when logging is off, and every logging call below checks
                        // it first, so logging never changes which providers are chosen.
                        op = pipeline.OperationMaster.CreateNew("Smtp Receive Factory Initialization");
                    }

                    // Initialize providers...
                    if (IsLicensed())
                    {
                        // Create an agent providers
                        foreach (PolicyProcessingEngine.Feature.Feature feature in pipeline.ConnectorImplementation.Connector.Features)
                        {
                            // Features whose configuration is not a classification configuration
                            // give null from the 'as' cast and add nothing.
                            Features.Classification.Configuration configuration = 
                                feature.Configuration as Features.Classification.Configuration;
                            if (configuration != null)
                            {
                                foreach (ClassificationProvider classificationProvider in 
                                    configuration.AllProviders)
                                {
                                    // Only providers that take SMTP agent events are cached and
                                    // sent Initialize; the others also never get the Close event
                                    // sent by Close or teardown.
                                    if (classificationProvider.ReceiveSmtpAgentEvents)
                                    {
                                        // Add to list of providers
                                        providers.Add(classificationProvider);

                                        // Log operation
                                        OperationDetail opClassification = null;
                                        if (op != null)
                                        {
                                            opClassification = op.Info(string.Format(
                                                "Classification: {0}", classificationProvider.Title));
                                        }

                                        // Initialize Agent on these providers; one whose
                                        // Initialize throws is logged and left out of the list.
                                        try
                                        {
                                            classificationProvider.OnSmtpAgentEvent(
                                                SmtpEvent.Initialize, null, null, null, opClassification);
                                        }
                                        catch (Exception e)
                                        {
                                            Log.LogError(e, "Initializing Classification provider.");
                                            providers.Remove(classificationProvider);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (op != null)
                        {
                            op.Warning("No valid license found. SMTP Agent will not be operational.");
                        }
                    }

                    // Close operation
                    if (op != null && op.CurrentState != Operation.State.Error)
                    {
                        // The operation is marked complete only when no step has already put it in
                        // the Error state.
                        op.SetComplete();
                    }

                    // The field is set only after every provider has been initialized or left out,
                    // so a half-built list is never cached.
                    classificationProviders = providers;
                }

                return classificationProviders;
                }
            }
        }

        /// <summary>
        /// Rules providers
        /// </summary>
        private IEnumerable<RulesProvider> RulesProviders
        {
            get
            {
                // Built like the classification list, but every provider of every rules
                // configuration is taken, with no event filter, no Initialize call and no logging.
                lock (providersLock)
                {
                if (rulesProviders == null)
                {
                    List<RulesProvider> providers = new List<RulesProvider>();

                    if (IsLicensed())
                    {
                        // Create an agent providers
                        foreach (PolicyProcessingEngine.Feature.Feature feature in pipeline.ConnectorImplementation.Connector.Features)
                        {
                            Features.Rules.Configuration configuration =
                                feature.Configuration as Features.Rules.Configuration;
                            if (configuration != null)
                            {
                                foreach (var provider in configuration.Providers)
                                {
                                    providers.Add(provider);
                                }
                            }
                        }
                    }

                    rulesProviders = providers;
                }

                return rulesProviders;
                }
            }
        }

        /// <summary>
        /// Gets the connector GUID.
        /// </summary>
        /// <value>The connector GUID.</value>
        protected virtual Guid ConnectorGuid
        {
            // Virtual so a derived factory can bind to another connector's context; the
            // constructor and Close both read it.
            get { return Connectors.MailRules.Implementation.MRDefaultGuid; }
        }

        /// <summary>
        /// Closes the factory instance.
        /// </summary>
        public override void Close()
        {
            // Every exception is swallowed, so the host's Close call never fails because of this
            // factory.
            try
            {
                if (pipeline != null)
                {
                    pipeline.TearingDownPipeline -= new EventHandler(Factory_TearingDownPipeline);
                }

                // Create operation
                Operation op = null;
                if (logEnabled)
                {
                    op = pipeline.OperationMaster.CreateNew("Smtp Receive Factory Terminate");
                }

                // The field is checked rather than the property so Close never builds and
                // initializes providers only to close them; if no agent was ever created, no
                // provider is called.
                lock (providersLock)
                {
                if (classificationProviders != null)
                {
                    // Inform providers that we're disabling opertaion...
                    foreach (ClassificationProvider classificationProvider in ClassificationProviders)
                    {
                        OperationDetail opClassification = null;
                        if (op != null)
                        {
                            opClassification = op.Info(string.Format("Classification: {0}", classificationProvider.Title));
                        }

                        // Close these agents
                        classificationProvider.OnSmtpAgentEvent(
                            SmtpEvent.Close, null, null, null, opClassification);
                    }
                }
                }

                // Attempt to Close operation.
                if (op != null && op.CurrentState != Operation.State.Error)
                {
                    op.SetComplete();
                }

                // Runs after the providers are closed, balancing the Acquire in the constructor.
                AgentContext.Release(ConnectorGuid);
            }
            catch (Exception)
            {
                // Nothing to do here other than provide safe memory clean-up...
            }
        }

        /// <summary>
        /// Creates an instance of an SMTP Receive agent.
        /// </summary>
        /// <param name="server">An object that defines the SMTP servers.</param>
        /// <returns>An SMTP Receive agent.</returns>
        public override SmtpReceiveAgent CreateAgent(SmtpServer server)
        {
            try
            {
                // With a pipeline, the agent gets the cached provider lists, which are built here
                // on the first call; without one it gets a server-only agent.
                if (pipeline != null)
                {
                    return new Agent(
                        pipeline, 
                        ClassificationProviders, 
                        RulesProviders,
                        server, 
                        logEnabled);
                }
                else
                {
                    return new Agent(server);
                }
            }
            catch (Exception e)
            {
                // Log information about this exception
                EventLog.WriteEntry("Application", e.ToString(), EventLogEntryType.Error);

                // After writing the error to the Windows Application event log, a server-only
                // agent is still returned so the server always receives an agent.
                return new Agent(server);
            }
        }

        /// <summary>
        /// Validates the license for this connector
        /// </summary>
        private bool IsLicensed()
        {
            // Every check must pass; the first failing one returns false, and the lazy provider
            // getters then cache empty lists.
            if (pipeline == null)
            {
                return false;
            }

            PolicyProcessingEngine.Connector connector = pipeline.ConnectorImplementation.Connector;

            // A disabled connector counts as unlicensed even if its license is valid.
            if (!connector.MelmetoConfiguration.ConfigurationSettings.Enabled)
            {
                return false;
            }

            LicenseConfiguration licenseConfig = connector.MelmetoConfiguration.LicenseConfiguration;

            if (licenseConfig == null)
            {
                return false;
            }

            // The license must cover the release id in the connector's declaration.
            if (!licenseConfig.ReleaseLicensed(
                connector.MelmetoConfiguration.Declaration.ReleaseInformation.ReleaseId))
            {
                return false;
            }

            // Each capability must be both enabled and licensed. Example: with two capabilities
            // where the second is enabled but not licensed, the loop returns false on the second.
            // An empty capability list passes.
            foreach (Capability capability in connector.Capabilities)
            {
                if (!licenseConfig.CapabilityEnabled(capability) || !licenseConfig.CapabilityLicensed(capability))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears current configuration
        /// </summary>
        private void Factory_TearingDownPipeline(object sender, EventArgs e)
        {
            // Create operation
            Operation op = null;
            // Runs when the pipeline is torn down, before Close; the log entry marks the
            // configuration change.
            if (logEnabled)
            {
                op = pipeline.OperationMaster.CreateNew("Configuration change detected. SMTP Factory.");
            }

            // Only providers that were actually cached and initialized are sent Close, mirroring
            // the Initialize in the getter.
            lock (providersLock)
            {
            if (classificationProviders != null)
            {
                // Inform providers that we're disabling opertaion...
                foreach (ClassificationProvider classificationProvider in ClassificationProviders)
                {
                    OperationDetail opClassification = null;
                    if (op != null)
                    {
                        opClassification = op.Info(string.Format("Classification: {0}", classificationProvider.Title));
                    }

                    // Close these agents
                    classificationProvider.OnSmtpAgentEvent(
                        SmtpEvent.Close, null, null, null, opClassification);
                }
            }

            // Attempt to Close operation.
            if (op != null && op.CurrentState != Operation.State.Error)
            {
                op.SetComplete();
            }

            // Clear providers
            classificationProviders = null;
            // With both caches cleared, the next CreateAgent rebuilds them from the new
            // configuration and sends Initialize again.
            rulesProviders = null;
            }
        }
    }
}
