/*
 * Adds a "Configure service" action to the console for the feature's own node and, when it fires,
 * starts an external launcher with elevation and arguments naming the update service's
 * configuration wizard. The action handler takes the first current view's control, which decides
 * where the wizard appears and which window handle is passed to it. LaunchConfigurationWizard
 * marks the feature's ConfigurationCompleted setting once the process has started.
 */
using System;
using System.Diagnostics;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common.UI;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Melmeto.Common;
using System.Drawing;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    class Implementation : IPPEFeatureImplementation, IPPEInitialize<FeatureDeclaration>, IConsoleActionClient
    {
        #region Properties

        public Feature Feature { get; set; }
        /// <summary>
        /// Throws NotSupportedException on every call, so the feature cannot be run through
        /// Execute.
        /// </summary>
        public void Execute() { throw new NotSupportedException(); }

        #endregion

        #region IPPEInitialize<FeatureDeclaration> interface

        public void Initialize(FeatureDeclaration declaration)
        {
            this.Declaration = declaration;
        }

        public FeatureDeclaration Declaration { get; private set; }

        /// <summary>
        /// Feature.Configuration cast with as, giving null when it is not this namespace's
        /// Configuration type.
        /// </summary>
        private Configuration Configuration
        {
            get
            {
                return Feature.Configuration as Configuration;
            }
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Adds the action only when the view belongs to this feature, so action lists for other
        /// nodes are left untouched.
        /// </summary>
        public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
            // Add feature specifc console actions to feature configuration node
            if (viewOwner == this.Feature)
            {
                actionList.Add(new Action("Configure service",
                    "Start the Sent Items Update configuration wizard",
                    global::Melmeto.Console.Resources.Icons.UACShield,
                    ConsoleActionType.NonContextSpecific,
                    Action_OnAction));
            }
        }

        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
        }

        /// <summary>
        /// Uses the control of the first current view when the sender is an Action with at least
        /// one view; otherwise control stays null, the wizard is centred on the primary screen and
        /// the handle passed is IntPtr.Zero.
        /// </summary>
        void Action_OnAction(object sender, EventArgs args)
        {
            Control control = null;
            Action action = sender as Action;
            if (action != null && action.SnapIn.CurrentViews != null && action.SnapIn.CurrentViews.Count > 0)
            {
                control = action.SnapIn.CurrentViews[0].Control;
            }

            LaunchConfigurationWizard(Configuration, control);

        }

        public static void LaunchConfigurationWizard(Configuration configuration, Control control)
        {
            ProcessStartInfo start = new ProcessStartInfo();

            start.UseShellExecute = true;
            start.WorkingDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            start.FileName = Path.Combine(start.WorkingDirectory, "Melmeto.Launcher.exe");
            // The runas verb asks Windows for elevation and needs UseShellExecute set to true;
            // ErrorDialog shows a system dialog if the launcher cannot be started.
            start.Verb = "runas";
            start.ErrorDialog = true;

            Point point = Point.Empty;
            Form form = null;
            if (control != null)
            {
                start.ErrorDialogParentHandle = control.Handle;

                form = control.FindForm();

                if (form != null)
                {
                    // Centre of the owning form, passed as /location in the form "X,Y". The
                    // location of an MDI child is in its MDI client's coordinates.
                    point = form.Parent != null ? form.Parent.PointToScreen(form.Location) : form.Location;
                    // Offsetting by half the size gives the form's centre: a form at (100, 200)
                    // sized 800 × 600 yields /location:500,500.
                    point.Offset(form.Width / 2, form.Height / 2);
                }
            }
            else
            {
                point = new Point(Screen.PrimaryScreen.Bounds.Width / 2, Screen.PrimaryScreen.Bounds.Height / 2);
            }

            start.Arguments = string.Format("/assembly:\"{0}\" /type:{1} /location:{2} /mode:wizard /handle:{3}",
                                            Path.Combine(start.WorkingDirectory, 
                                                         "Melmeto.Connectors.MailRules.ExchangeUpdateService.exe"),
                                            "Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigWizard",
                                            String.Format("{0},{1}", point.X, point.Y),
                                            form != null ? form.Handle : (control != null ? control.Handle : IntPtr.Zero));
            // ConfigurationCompleted is set as soon as Process.Start returns without throwing, not
            // when the wizard ends. Declining the elevation prompt raises Win32Exception, which is
            // swallowed and leaves the flag unchanged; any other exception is shown in a message
            // box.
            try
            {
                Process proc = Process.Start(start);
                configuration.FeatureSettings.ConfigurationCompleted = true;
            }
            catch (Win32Exception)
            {
                //Do nothing
            }
            catch (Exception ex)
            {
                ExceptionMessageBox.Show(ex);
            }
        }
        #endregion

    }
}
