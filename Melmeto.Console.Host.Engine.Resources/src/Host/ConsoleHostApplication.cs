// Own engine code: the start of the console program (P6).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console.Host.Interfaces;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Localize = Melmeto.Console.Host.Engine.Resources.Localize;

namespace Melmeto.Console.Host.Engine
{
    /// <summary>
    /// Starts the console: one instance only, the declaration and its product adaptor, the
    /// splash with the licence state, the configuration from the configuration service, then the
    /// console window; on exit it offers to save.
    /// </summary>
    public static class ConsoleHostApplication
    {
        private static FileStream s_InstanceLock;

        /// <summary>
        /// The file that marks a running console: it holds the process id of that console.
        /// </summary>
        internal static string InstanceFile
        {
            get { return Path.Combine(Path.GetTempPath(), "Melmeto.Console.Host.Engine.instance"); }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!CheckCanRunApplication())
            {
                MessageBox.Show(Localize.ConsoleHostApplication_CheckCanRunApplication_Melmeto_Console, Localize.MelmetoConsole_Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return 1;
            }
            // The console's thread posts the completions of background work to itself (e.g. a grid's refresh after a
            // release): made here, before the splash's thread shows, Mono's posting control is this thread's.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                return Run();
            }
            finally
            {
                ReleaseInstance();
            }
        }

        private static int Run()
        {
            MelmetoDeclaration declaration = MelmetoDeclaration.Create();
            ProductAdaptor adaptor = declaration.ProductAdaptorDeclaration != null ? declaration.ProductAdaptorDeclaration.ProductAdaptor : null;
            using (Container container = new Container())
            {
                if (adaptor != null)
                    adaptor.InitializeUI(container);

                IMelmetoSplashForm splash = null;
                ISplashFormManager splashManager = SplashManager.ShowForm<MelmetoConsoleSplash>(TimeSpan.Zero,
                    () => splash = (adaptor != null ? adaptor.CreateSplashForm() : null) ?? new MelmetoConsoleSplash());

                ConsoleHost host;
                try
                {
                    host = new ConsoleHost(new MelmetoInstallation());
                    if (host.MelmetoConfiguration == null)
                        throw new InvalidOperationException("The configuration service returned no configuration.");
                    host.ReadLicenseState(adaptor != null ? adaptor.PrimaryConnector : Guid.Empty);
                }
                catch (Exception e)
                {
                    splashManager.Dispose();
                    MessageBox.Show(e.Message, Localize.MelmetoConsole_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return 2;
                }

                // The user chooses on the splash: continue (a licence or a running trial) or cancel.
                WaitForSplash(splashManager);
                splash.TrialExpired = host.TrialExpired;
                splash.GracePeriodExpired = host.GracePeriodExpired;
                splash.LicenseText = host.LicenseText;
                splash.FormComplete.WaitOne();
                bool terminate = splash.Terminate || !splash.ActivateTrial;
                splashManager.Dispose();
                if (terminate)
                    return 3;

                MMCSnapIn.ConfigurationManager = host;
                MMCSnapIn.ProductAdaptor = adaptor;
                MMCSnapIn snapIn = new SnapInLoader(host).CreateSnapIn<MMCSnapIn>();
                MelmetoConsoleMDI window = new MelmetoConsoleMDI(host, snapIn);
                host.Start();
                window.Shown += delegate { FirstUse(adaptor, host, snapIn, window); };
                Application.Run(window);
                host.Shutdown();
            }
            return 0;
        }

        private static void WaitForSplash(ISplashFormManager splashManager)
        {
            while (splashManager.SplashForm == null || !splashManager.SplashForm.Form.IsHandleCreated)
                Thread.Sleep(50);
        }

        /// <summary>
        /// Once the window shows: each connector's start-up checks, then, on first use, the
        /// product's configuration wizard.
        /// </summary>
        private static void FirstUse(ProductAdaptor adaptor, ConsoleHost host, MMCSnapIn snapIn, MelmetoConsoleMDI window)
        {
            foreach (Connector connector in host.MelmetoConfiguration.Connectors)
            {
                if (connector.Declaration != null && connector.Declaration.ConnectorSetup != null)
                    connector.Declaration.ConnectorSetup.PerformUIStartupChecks(snapIn, connector);
            }
            if (adaptor == null || !adaptor.HasConfigurationWizard || HasPolicies(host.MelmetoConfiguration))
                return;
            IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
            if (wizard == null)
                return;
            // What the wizard's pages set (its policy is added as they are built) is reverted if it is cancelled.
            host.MelmetoConfiguration.FlushRevertObject();
            host.MelmetoConfiguration.RecordRevertObject();
            wizard.ConfigurationManager = host;
            if (wizard.Show() != DialogResult.OK)
                host.MelmetoConfiguration.Revert();
            else
            {
                // The wizard saves what it set and marks the configuration unmodified.
                snapIn.IsModified = host.MelmetoConfiguration.Modified;
                IPPEConfigurationWizard2 wizard2 = wizard as IPPEConfigurationWizard2;
                if (wizard2 != null && (wizard2.Result & ConfigurationWizardResult.NewPolicy) != 0)
                    adaptor.CreatePolicy(host, snapIn);
            }
            snapIn.BuildTree();
            foreach (Form child in window.MdiChildren)
            {
                MelmetoConsole console = child as MelmetoConsole;
                if (console != null)
                    console.BuildTree();
            }
            if (!wizard.LaunchConsole)
                window.Close();
        }

        private static bool HasPolicies(MelmetoConfiguration configuration)
        {
            foreach (Connector connector in configuration.Connectors)
                foreach (Capability capability in connector.Capabilities)
                    if (capability.Policies.Count > 0)
                        return true;
            return false;
        }

        /// <summary>
        /// Whether no other console runs on this computer; takes the instance for this process.
        /// </summary>
        public static bool CheckCanRunApplication()
        {
            string file = InstanceFile;
            try
            {
                if (File.Exists(file))
                {
                    int pid;
                    if (int.TryParse(File.ReadAllText(file).Trim(), out pid) && pid != Process.GetCurrentProcess().Id && IsRunning(pid))
                        return false;
                }
                s_InstanceLock = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read);
                byte[] id = System.Text.Encoding.ASCII.GetBytes(Process.GetCurrentProcess().Id.ToString());
                s_InstanceLock.Write(id, 0, id.Length);
                s_InstanceLock.Flush();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static bool IsRunning(int pid)
        {
            try
            {
                Process process = Process.GetProcessById(pid);
                return !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        internal static void ReleaseInstance()
        {
            if (s_InstanceLock != null)
            {
                s_InstanceLock.Dispose();
                s_InstanceLock = null;
                try
                {
                    File.Delete(InstanceFile);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Offers to save changes before the console closes; false when the user cancels or the
        /// save fails.
        /// </summary>
        public static bool ConfirmSave(MelmetoConsoleMDI window)
        {
            if (!window.SnapIn.IsModified)
                return true;
            DialogResult answer = MessageBox.Show(window,
                Localize.ConsoleHostApplication_ConfirmSave_You_have_made_changes_to_the_configuration___Do_you_wish_to_save_,
                Localize.ConsoleHostApplication_ConfirmSave_Save, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
                return false;
            if (answer == DialogResult.No)
                return true;
            return window.Save();
        }
    }
}
