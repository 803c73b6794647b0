// Own engine code: the console host — it carries the snap-in, answers its dialogs,
// and reads and saves the configuration through the configuration service (P1); for a product that uses PowerShell,
// it sends the changes to the Exchange objects (IP allow and block lists...) through their cmdlets when it saves.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Diagnostics;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Console.Host.Engine
{
    /// <summary>
    /// Hosts the snap-in: raises startup and shutdown, shows its dialogs over the console window,
    /// and is its configuration manager.
    /// </summary>
    public class ConsoleHost : IConsoleHost, IConsole, IConsoleStartupInfo, IPPEConfigurationManager
    {
        private readonly List<Control> m_Controls = new List<Control>();
        private readonly MelmetoInstallation m_Installation;

        /// <summary>The connection to the configuration service.</summary>
        public MelmetoInstallation Installation
        {
            get { return m_Installation; }
        }
        private MelmetoConfiguration m_Configuration;
        private bool m_IsRunning;

        /// <summary>
        /// A host over the configuration service.
        /// </summary>
        public ConsoleHost(MelmetoInstallation installation)
        {
            m_Installation = installation;
        }

        /// <summary>
        /// A host over a configuration held here (no service); saving raises
        /// <see cref="ConfigurationSaved"/> only.
        /// </summary>
        public ConsoleHost(MelmetoConfiguration configuration)
        {
            m_Configuration = configuration;
        }

        /// <summary>
        /// The window dialogs are shown over; set once the console window exists.
        /// </summary>
        public Form Window { get; set; }

        /// <summary>
        /// Raised after the configuration was saved.
        /// </summary>
        public event EventHandler ConfigurationSaved;

        public event EventHandler<EventArgs> ConsoleStartup;

        public event EventHandler<EventArgs> ConsoleShutdown;

        /// <summary>
        /// Raises <see cref="ConsoleStartup"/>: the snap-in initializes.
        /// </summary>
        public void Start()
        {
            EventHandler<EventArgs> handler = ConsoleStartup;
            if (handler != null)
                handler(this, EventArgs.Empty);
            m_IsRunning = true;
        }

        /// <summary>
        /// Raises <see cref="ConsoleShutdown"/>.
        /// </summary>
        public void Shutdown()
        {
            m_IsRunning = false;
            EventHandler<EventArgs> handler = ConsoleShutdown;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fills the licence state from the configuration's licence: the state of the
        /// capabilities of the product's connector.
        /// </summary>
        public void ReadLicenseState(Guid primaryConnector)
        {
            MelmetoConfiguration configuration = MelmetoConfiguration;
            LicenseConfiguration licensing = configuration.LicenseConfiguration;
            bool any = false, trial = false, expired = false, licensed = false;
            foreach (Connector connector in configuration.Connectors)
            {
                if (primaryConnector != Guid.Empty && connector.Declaration != null && connector.Declaration.Id != primaryConnector)
                    continue;
                foreach (Capability capability in connector.Capabilities)
                {
                    any = true;
                    LicenseState state = licensing.GetCapabilityState(capability);
                    if (state == LicenseState.FreeTrial)
                        trial = true;
                    else if (state == LicenseState.Expired)
                        expired = true;
                    else if (state == LicenseState.OK)
                        licensed = true;
                }
            }
            TrialExpired = expired && !trial && !licensed;
            GracePeriodExpired = false;
            if (!any)
                LicenseText = "No licence information is available.";
            else if (licensed)
                LicenseText = "Licensed.";
            else if (trial)
                LicenseText = "Trial licence.";
            else if (expired)
                LicenseText = "Your trial has expired. Please purchase a licence.";
            else
                LicenseText = "Unlicensed.";
        }

        #region IConsoleHost Members

        public ISynchronizeInvoke SynchronizingObject
        {
            get { return Window; }
        }

        public IConsole Console
        {
            get { return this; }
        }

        public bool IsRunning
        {
            get { return m_IsRunning; }
        }

        public IConsoleStartupInfo StartupInfo
        {
            get { return this; }
        }

        #endregion

        #region IConsole Members

        public DialogResult ShowDialog(Form form)
        {
            return Window != null && Window.Visible ? form.ShowDialog(Window) : form.ShowDialog();
        }

        public DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Window != null && Window.Visible
                ? MessageBox.Show(Window, text, caption, buttons, icon)
                : MessageBox.Show(text, caption, buttons, icon);
        }

        #endregion

        #region IConsoleStartupInfo Members

        public IList<Control> Controls
        {
            get { return m_Controls; }
        }

        public string LicenseText { get; set; }

        public bool? TrialExpired { get; set; }

        public bool? GracePeriodExpired { get; set; }

        #endregion

        #region IPPEConfigurationManager Members

        public OperationMaster OperationMaster
        {
            get { return m_Installation != null ? m_Installation.OperationMaster : null; }
        }

        public MelmetoConfiguration MelmetoConfiguration
        {
            get
            {
                if (m_Configuration == null && m_Installation != null)
                {
                    m_Configuration = m_Installation.Configuration;
                    // Additions and removals of the Exchange objects are recorded from here on, for the cmdlets
                    // run on save.
                    if (m_Configuration != null && m_Configuration.Declaration.UsesPowershell)
                        PowershellHelper.Monitor(m_Configuration);
                }
                return m_Configuration;
            }
        }

        /// <summary>
        /// Sends the configuration to the configuration service.
        /// </summary>
        public void SaveConfiguration(bool async)
        {
            MelmetoConfiguration configuration = MelmetoConfiguration;
            if (configuration.Declaration.UsesPowershell)
                SaveToExchange(configuration);
            if (m_Installation != null)
            {
                if (async)
                    System.Threading.ThreadPool.QueueUserWorkItem(delegate { m_Installation.SaveConfiguration(configuration, Guid.NewGuid()); });
                else
                    m_Installation.SaveConfiguration(configuration, Guid.NewGuid());
            }
            EventHandler handler = ConfigurationSaved;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the cmdlets of the Exchange objects changed since the last save; a failure (no Exchange snap-in here)
        /// is logged in the operation, and the configuration is saved all the same.
        /// </summary>
        private void SaveToExchange(MelmetoConfiguration configuration)
        {
            Operation operation = OperationMaster != null ? OperationMaster.CreateNew("Saving Exchange settings") : new Operation();
            try
            {
                PowershellHelper.Save(configuration, true, operation);
                // The changes are in Exchange: none is sent again with the next save.
                foreach (PPEObject saved in PowershellHelper.GetPowershellSerializers(configuration, true).ToList())
                    saved.Modified = false;
            }
            catch (Exception e)
            {
                operation.Error(e.Message, e.ToString());
            }
            finally
            {
                if (!operation.IsComplete)
                    operation.SetComplete();
            }
        }

        #endregion
    }
}
