/*
 * Holds the anti-spam capability's settings: a scenario type kept in the property bag, defaulting
 * to Deployed, and a BeginUpdate/EndUpdate counter. While that counter is nonzero, writes to
 * ScenarioType are dropped and ScenarioChanged is not raised. Gives the console a scenario panel
 * for connector editing and a context-free "Refresh Data" action. After the user confirms, that
 * action reloads the classification feature's settings through PowershellHelper, with monitoring
 * stopped while the load runs. Policies are disabled and there is no capability edit panel.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.Connectors.MailRules;
using Melmeto.Diagnostics;
using System.Threading;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common.Imaging.Icons;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>
    /// Capability settings class
    /// </summary>
    public class Settings : CapabilitySettings, IProvideConnectorSettingsEditPanel, IConsoleActionClient
    {
        /// <summary>
        /// Number of outstanding update requests
        /// </summary>
        private int updateRequests;

        /// <summary>
        /// The getter casts the stored property value. The setter discards the value while an
        /// update is open, so a write made between BeginUpdate and EndUpdate is lost, not deferred.
        /// </summary>
        public ScenarioType ScenarioType
        {
            get
            {
                return (ScenarioType)Properties[ExtraPropertyNames.ScenarioType].Value;
            }
            set
            {
                if (updateRequests == 0)
                {
                    Properties[ExtraPropertyNames.ScenarioType].Value = value;
                }
            }
        }

        /// <summary>
        /// Gets a value representing whether the wizard has
        /// been completed or not.
        /// </summary>
        public bool IsFirstUseWizardCompleted
        {
            get
            {
                // Reads the wizard flag from the connector's preferences.
                object value = this.Capability.Connector.MelmetoConfiguration.Preferences[
                    "Melmeto.ConfigurationWizard.Completed"].Value;
                // A missing or non-bool value counts as completed; only an explicit false reports
                // the wizard as not completed.
                return (value == null || !(value is bool) || (bool)value);
            }
        }

        #region Public Events

        /// <summary>
        /// Event fired when the editable data changed
        /// </summary>
        public event EventHandler ScenarioChanged;

        /// <summary>
        /// Method that is invoked when the <see cref="ScenarioChanged">value data property changed</see> event
        /// is fired. This method, by default, will call every listener that has registered with this event. As a result,
        /// this should very rarely be overridden unless you know what you are doing.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        public void OnScenarioChanged(EventArgs e)
        {
            // Suppressed while any update is open, and nothing replays it later, so a caller that
            // needs the notification must raise it after EndUpdate.
            if (updateRequests == 0)
            {
                if (ScenarioChanged != null)
                {
                    ScenarioChanged(this, e);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method that is used to notify the setting class that the update mode
        /// to perform to changing the settings of the class. While in BeginUpdate state,
        /// the class will not call the <see cref="OnScenarioChanged"/> method. Once the
        /// update method is complete, the <see cref="EndUpdate"/> method should be invoked.
        /// </summary>
        public void BeginUpdate()
        {
            // Calls nest: each BeginUpdate needs its own EndUpdate before writes and notifications
            // resume.
            updateRequests++;
        }

        /// <summary>
        /// Method that is used to notify the setting class that the Update pattern
        /// has finished performing updates to the settings. 
        /// </summary>
        public void EndUpdate()
        {
            // Not clamped at zero; any nonzero count, negative included, keeps blocking the setter
            // and the event.
            updateRequests--;
        }

        #endregion

        /// <summary>
        /// This method is called to notify this <see cref="CapabilitySettings"/> class
        /// to create all the properties for this class.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(ExtraPropertyNames.ScenarioType, typeof(ScenarioType), 
                ScenarioType.Deployed);
            // Redefining the properties also resets the counter, so updates left open before are
            // discarded.
            updateRequests = 0;
        }

        private CapabilityResources _resources = new CapabilityResources();
        /// <summary>
        /// Gets an instance of the Resources facility for the extender rule.
        /// </summary>
        /// <value>The resources.</value>
        public override Melmeto.PolicyProcessingEngine.CapabilityResources Resources
        {
            get { return _resources; }
        }

        /// <summary>
        /// Gets a panel that will allow the user to edit Property Values
        /// on these settings.
        /// </summary>
        public override Control EditPanel
        {
            get { return null; }
        }

        /// <summary>
        /// Gets whether or not policies are allowed and/or supported
        /// by this capability.
        /// </summary>
        public override bool DisablePolicies
        {
            get { return true; }
        }

        #region IProvideConnectorSettingsEditPanel Members

        /// <summary>
        /// Gets the connector edit panel
        /// </summary>
        public Control ConnectorEditPanel
        {
            // A new panel is built on every read.
            get { return new UI.ScenarioPanel(); }
        }

        /// <summary>
        /// Invokes the add actions method.
        /// </summary>
        /// <param name="actionList">The action list.</param>
        /// <param name="viewOwner">The view owner.</param>
        public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
        }

        /// <summary>
        /// Added the refresh button
        /// </summary>
        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
            // Offered regardless of selection and grouped under this capability's connector id.
            actionList.Add(new Action(
                "Refresh Data", 
                "Reloads all configuration data from Exchange",
                new IconHolder(typeof(Resources.Icons), 
                "Refresh"), 
                ConsoleActionType.Default, 
                new Action.ActionFiredHandler(RefreshData))
                {
                    GroupId = Capability.Connector.Id
                });
        }

        /// <summary>
        /// Reconfigures the settings from the installed version of Exchange.
        /// </summary>
        private void RefreshData(object sender, EventArgs e)
        {
            string message = string.Format(@"This will refresh your configuration with the anti-spam settings from Exchange. It will cause you to lose any unsaved changes. Are you sure you would like to continue?",
                System.Environment.NewLine);

            // The default button is the second one, No, so pressing Enter cancels the reload.
            if (MessageBox.Show(message, "Confirmation", MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Melmeto.PolicyProcessingEngine.Feature.Feature feature = null;
                // Takes the first feature with a classification configuration; if there is none,
                // feature stays null and is passed on as it is.
                foreach (Melmeto.PolicyProcessingEngine.Feature.Feature f in this.Capability.Connector.Features)
                {
                    if (f.Configuration is Features.Classification.Configuration)
                    {
                        feature = f;
                        break;
                    }
                }

                Operation op = new Operation();
                try
                {
                    // Monitoring is stopped before the load and resumed after it, even when the
                    // load throws. An exception from any of the three calls is shown in the
                    // exception dialog.
                    PowershellHelper.Unmonitor(feature);
                    try
                    {
                        PowershellHelper.Load(feature, op);
                    }
                    finally
                    {
                        PowershellHelper.Monitor(feature);
                    }

                    // Completes the operation if the load left it open, then checks it for failure
                    // and shows the full details when it failed.
                    if (!op.IsComplete)
                    {
                        op.SetComplete();
                    }

                    if (op.CurrentState == Operation.State.Error)
                    {
                        MessageBox.Show(string.Format("There was an error processing this operation. Full error details shown below:{0}{1}", System.Environment.NewLine, op.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    ExceptionMessageBox.Show(ex);
                }
            }
        }

        #endregion

        public static class ExtraPropertyNames
        {
            /// <summary>
            /// The property-bag key under which DefineProperties registers ScenarioType and which
            /// the property reads and writes.
            /// </summary>
            public const string ScenarioType = "Melmeto.Capabilities.MailRules.AntiSpam.Configuration.ScenarioType";
        }

        /// <summary>
        /// The Anti-spam capability id.
        /// </summary>
        public static Guid ASCapabilityId = new Guid("36186304-ed56-4f29-97a0-9c29df83f9d1");
    }
}
