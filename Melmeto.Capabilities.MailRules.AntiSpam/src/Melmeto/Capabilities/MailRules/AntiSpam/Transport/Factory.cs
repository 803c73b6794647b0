/*
 * Factory that the mail server calls to create one routing agent for each SMTP session. The
 * constructor reads a registry flag that turns on timed logging, finds this connector's processing
 * pipeline and subscribes to its teardown event. The provider list is built the first time it is
 * needed. It is built only when the product is enabled and licensed, and it holds the
 * classification providers that ask for transport events; each of these receives Initialize. Close
 * and a pipeline teardown both send Close to every cached provider. Teardown also clears the
 * cache, so the next session rebuilds the list from the new configuration.
 */
using System;
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.Connectors.MailRules.Exchange;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Transport
{
    /// <summary>
    /// Events sent to providers through OnTransportAgentEvent; this factory itself only sends
    /// Initialize and Close.
    /// </summary>
    public enum TransportEvent
    {
        Initialize,
        OnRoutedMessage,
        OnSubmittedMessage,
        Close
    }

    public class Factory : Connectors.MailRules.Transport.Factory
    {
        #region Fields
        /// <summary>
        /// Set once in the constructor from the registry. When it is true, each bulk provider step
        /// is recorded as a timed Operation with one detail for each provider.
        /// </summary>
        private bool logEnabled;
        /// <summary>
        /// Null when no pipeline is registered for ConnectorGuid; CreateAgent then returns a bare
        /// Agent, and IsLicensed reports false.
        /// </summary>
        private ProcessingPipeline pipeline;
        /// <summary>
        /// Null means that the list is not built yet or was discarded by teardown. An empty list,
        /// such as the one stored when the product is unlicensed, is cached as well, so licensing
        /// is checked again only after a teardown.
        /// </summary>
        private IEnumerable<ClassificationProvider> classificationProviders;
        /// <summary>
        /// Guards building, closing and clearing of classificationProviders.
        /// </summary>
        private readonly object providersLock = new object();

        #endregion Fields
        #region Constructor

        public Factory()
        {
            // The key can be absent. In that case logEnabled stays false.
            using (Microsoft.Win32.RegistryKey regkey = Information.ReadOnlyLocalMachineRegistryCommon)
            {
                if (regkey != null)
                {
                    // GetValue returns the default 0 when the value is missing, so logging is off
                    // unless the value is set to something other than zero.
                    logEnabled = ((int)regkey.GetValue("LogEnabled", 0) != 0);
                }
            }

            pipeline = AgentContext.GetPipeline(ConnectorGuid);
            if (pipeline != null)
            {
                // On a configuration change the pipeline is torn down, and the handler releases
                // the providers built from the old configuration.
                pipeline.TearingDownPipeline += new EventHandler(Factory_TearingDownPipeline);
            }

            //This is the entry point for the Transport Agent.            
        }
        #endregion Constructor
        #region Properties

        /// <summary>
        /// Builds the provider list on first access and returns the cached list after that. It
        /// returns null if building fails.
        /// </summary>
        private IEnumerable<ClassificationProvider> ClassificationProviders
        {
            get
            {
                lock (providersLock)
                {
                try
                {
                    if (classificationProviders == null)
                    {
                        List<ClassificationProvider> providers = new List<ClassificationProvider>();


                        //measure performance
                        Operation selfInitialization = null;
                        if (logEnabled)
                        {
                            selfInitialization = pipeline.OperationMaster.CreateNew("Smtp Transport Factory Initialization");
                        }
                        // The check fails when there is no pipeline, the product is disabled, or
                        // any capability is unlicensed. The list then stays empty and sessions run
                        // with no providers.
                        if (this.IsLicensed())
                        {

                            foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in pipeline.ConnectorImplementation.Connector.Features)
                            {
                                // Features whose configuration is not the classification
                                // Configuration give null here and are skipped.
                                Features.Classification.Configuration antispamConfiguration = feature.Configuration as Features.Classification.Configuration;
                                if (antispamConfiguration != null)
                                {

                                    foreach (ClassificationProvider p in antispamConfiguration.AllProviders)
                                    {
                                        if (p.ReceiveTransportAgentEvents)
                                        {
                                            OperationDetail providerInfo = null;

                                            if (selfInitialization != null)
                                            {
                                                providerInfo = selfInitialization.Info(string.Format("Classification: {0}", p.Title));
                                            }

                                            // A provider whose Initialize throws is logged and
                                            // left out of the list.
                                            providers.Add(p);
                                            try
                                            {
                                                p.OnTransportAgentEvent(TransportEvent.Initialize, null, null, null, providerInfo);
                                            }
                                            catch (Exception ex)
                                            {
                                                Connectors.MailRules.Log.LogError(ex, "Initializing Classification provider.");
                                                providers.Remove(p);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (selfInitialization != null)
                            {
                                selfInitialization.Warning("No valid license found. SMTP Agent will not be operational.");
                            }
                        }

                        // Completes the operation only if it is not already complete, so
                        // SetComplete is never called twice.
                        if (selfInitialization != null && selfInitialization.CurrentState != Operation.State.Complete)
                        {
                            selfInitialization.SetComplete();
                        }

                        // The list is stored only after every provider has been initialized or
                        // left out, so a half-built list is never cached.
                        classificationProviders = providers;
                    }

                    return classificationProviders;
                }
                catch (Exception e)
                {
                    Connectors.MailRules.Log.LogError(e, "Getting Classification providers.");
                    return null;
                }
                }


            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Creates a Transport Agent instance. Called at the start of every SMTP Session
        /// </summary>
        /// <param name="server"></param>
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            // Whatever fails, the session still gets an Agent. A failure in the provider property
            // gives a null provider list rather than an exception.
            try
            {
                if (pipeline != null)
                {
                    return new Agent(pipeline, this.ClassificationProviders, server, logEnabled);
                }
                else
                {
                    return new Agent(server);
                }
            }
            catch (Exception e)
            {
                Connectors.MailRules.Log.LogError(e, "Creating Transport Routing Agent");
                return new Agent(server);
            }


        }

        /// <summary>
        /// Releases the factory when the server stops. It first unsubscribes from teardown, then
        /// sends Close to every cached provider, then calls the base Close.
        /// </summary>
        public override void Close()
        {
            if (pipeline != null)
            {
                // Removing a new delegate works because delegates compare equal when they have the
                // same target and method.
                pipeline.TearingDownPipeline -= new EventHandler(Factory_TearingDownPipeline);
            }
            //measure performance
            Operation selfInitialization = null;
            // The pipeline check is needed here because the pipeline can be null when the factory
            // stops.
            if (logEnabled && pipeline != null)
            {
                selfInitialization = pipeline.OperationMaster.CreateNew("Smtp Transport Factory Terminate");
            }

            lock (providersLock)
            {
            //release resources
            if (classificationProviders != null)
            {
                // The cache is known to be non-null at this point, so the property returns the
                // cached list and does not build it again.
                foreach (ClassificationProvider p in this.ClassificationProviders)
                {
                    OperationDetail providerInfo = null;

                    if (selfInitialization != null)
                    {
                        providerInfo = selfInitialization.Info(string.Format("Classification: {0}", p.Title));
                    }

                    p.OnTransportAgentEvent(TransportEvent.Close, null, null, null, providerInfo);
                }
            }

            if (selfInitialization != null && selfInitialization.CurrentState != Operation.State.Complete)
            {
                selfInitialization.SetComplete();
            }

            }

            //call base
            base.Close();
        }



        /// <summary>
        /// Returns true only if there is a pipeline, the configuration is enabled, a license
        /// configuration exists, and every capability is both enabled and licensed. With three
        /// capabilities and the second unlicensed, the loop returns false at the second. With no
        /// capabilities it returns true.
        /// </summary>
        private bool IsLicensed()
        {
            if (pipeline == null)
            {
                return false;
            }
            PolicyProcessingEngine.Connector connector = AgentContext.GetPipeline(ConnectorGuid).ConnectorImplementation.Connector;
            if (!connector.MelmetoConfiguration.ConfigurationSettings.Enabled)
            {
                return false;
            }
            PolicyProcessingEngine.LicenseConfiguration licenseConfiguration = connector.MelmetoConfiguration.LicenseConfiguration;

            if (licenseConfiguration != null)
            {
                foreach (PolicyProcessingEngine.Capability capability in connector.Capabilities)
                {
                    if (!licenseConfiguration.CapabilityEnabled(capability) || !licenseConfiguration.CapabilityLicensed(capability))
                    {
                        return false;
                    }
                }


                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the cached providers the same way Close does, then clears the cache. The next
        /// CreateAgent call will then initialize providers from the new configuration.
        /// </summary>
        private void Factory_TearingDownPipeline(object sender, EventArgs e)
        {
            //measure performance
            Operation selfInitialization = null;

            // The handler is subscribed only when the pipeline is non-null, so no pipeline check
            // is needed here.
            if (logEnabled)
            {
                selfInitialization = pipeline.OperationMaster.CreateNew("Configuration change detected. Transport Factory.");
            }
            lock (providersLock)
            {
            //release resources
            if (classificationProviders != null)
            {
                foreach (ClassificationProvider p in this.ClassificationProviders)
                {
                    OperationDetail providerInfo = null;

                    if (selfInitialization != null)
                    {
                        providerInfo = selfInitialization.Info(string.Format("Classification: {0}", p.Title));
                    }

                    p.OnTransportAgentEvent(TransportEvent.Close, null, null, null, providerInfo);
                }
            }
            if (selfInitialization != null && selfInitialization.CurrentState != Operation.State.Complete)
            {
                selfInitialization.SetComplete();
            }
            classificationProviders = null;
            }
        }
        #endregion Methods




    }
    #region Transport Agent
    #endregion Transport Agent

}
