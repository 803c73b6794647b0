using System;
using System.ComponentModel;
using System.ServiceProcess;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Service
{
    public class OutlookSettingsConnectorService : ServiceBase
    {
        /// <summary>
        /// The processing pipeline instance this hosts
        /// </summary>
        RemotablePipeline _pipeline;

        /// <summary>
        /// The pipeline (whether running or not) 
        /// </summary>
        RemotablePipeline Pipeline
        {
            get { return _pipeline; }
            set { _pipeline = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookSettingsConnectorService"/> class.
        /// </summary>
        public OutlookSettingsConnectorService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The configuration last deployed
        /// </summary>
        MelmetoConfiguration _configuration;

        private IContainer components;
       
        /// <summary>
        /// Called when the service is started
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {

            // The fixed GUID identifies this pipeline, so it must stay the same between restarts.
            Pipeline = new RemotablePipeline(new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d"));
            // Kept so a later change can hand each connector its previous settings when
            // decommissioning.
            _configuration = Pipeline.Installation.Configuration;
            
            Pipeline.Installation.ClientConfigurationChanged 
                += Installation_ClientConfigurationChanged;
            
            // At start there is no earlier configuration, so settings deploy without an old value.
            DeployChanges( DeploymentReason.Startup);
        }


        /// <summary>
        /// Handles a configuration change in the admin console
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void Installation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
        {

            // reload the configuration
            MelmetoConfiguration oldConfiguration = _configuration;
            // Reload before decommissioning: the old configuration is captured first, then
            // replaced, then withdrawn, then the new one deployed.
            _configuration = Pipeline.Installation.ReloadConfiguration();

            // decommission the old configuration
            DeployChanges(DeploymentReason.BeforeConfigurationChanged, oldConfiguration);

            // deploy the new
            DeployChanges(DeploymentReason.AfterConfigurationChanged);
        }

        /// <summary>
        /// Looks for things to deploy and deploys them
        /// </summary>
        /// <param name="reason"></param>
        private void DeployChanges(DeploymentReason reason)
        {
            DeployChanges(reason, null);
        }

        /// <summary>
        /// Looks for things to deploy and deploys them, using the old configuration to
        /// help determine where something is deploying or decommisioning
        /// </summary>
        /// <param name="reason"></param>
        /// <param name="oldConfiguration"></param>
        private void DeployChanges(DeploymentReason reason, MelmetoConfiguration oldConfiguration)
        {
            // deploy any connector settings
            foreach (Connector connector in _configuration.Connectors)
            {
                // Connectors whose settings do not need deployment are skipped.
                IRequireDeployment settings = connector.Settings as IRequireDeployment;
                if (settings != null)
                {
                    try
                    {
                        // A null old configuration means a plain deploy, as at start or after a
                        // reload.
                        if (oldConfiguration == null)
                        {
                            settings.Deploy(reason);
                        }
                        else
                        {
                            // Looks up the old settings by the current connector's id; a
                            // connector added since the last configuration has no old entry and
                            // deploys without one.
                            Connector old = oldConfiguration.Connectors[connector.Id];
                            settings.Deploy(reason, old != null ? old.Settings : null);
                        }
                    }
                    catch(Exception ex)
                    {
                        // Each connector is tried on its own; one failure is logged and the rest
                        // still deploy.
                        Log.LogError(ex, "Unable to deploy changes");
                    }
                }

            }
        }

        /// <summary>
        /// Called when the service needs to stop
        /// </summary>
        protected override void OnStop()
        {
            // Unhooking may throw if the pipeline never started; that is ignored so shutdown can
            // go on.
            try
            {
                Pipeline.Installation.ClientConfigurationChanged 
                    -= Installation_ClientConfigurationChanged;
            }
            catch { }

            // Pipeline is null if OnStart failed before creating it.
            if (Pipeline != null)
            {
                Pipeline.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Auto-generated code
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Melmeto Outlook Settings Connector Service";
        }

        #endregion
    }
}
