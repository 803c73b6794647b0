/*
 * Builds the property sheet for a classification provider. The caption is the provider's title,
 * the image is its icon at 24 by 24 pixels, and there is one tab for each configuration panel the
 * provider supplies, in the provider's order. RefreshData reloads the provider's settings through
 * PowershellHelper, pushes the new values into every panel whose handle already exists, and shows
 * a message box if the operation recorded an error. It then raises the provider's EnabledChanged
 * event, so that the tree node picks up the reloaded state.
 */
using System;
using Melmeto.Common.UI;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    public class ProviderSheet : Sheet<ClassificationProvider>
    {
        #region Overridden Properties

        public override System.Drawing.Image Image
        {
            get
            {
                var size = new System.Drawing.Size(24, 24);
                // A new bitmap is made on each read from the provider's current Icon.
                return IconLibrary.ToBitmap(Owner.Icon, size);
            }
        }

        public override int DefaultTab
        {
            // The sheet always opens on the first tab, and the setter ignores assignments.
            get { return 0; }
            set { }
        }

        protected override string Caption
        {
            get { return Owner.Title; }
        }
        #endregion

        #region Overridden Methods

        protected override void Initialize()
        {
            base.Initialize();

            // Tabs are added in the order the provider lists its panels, so that list sets the tab
            // order.
            foreach (PagePanel<ClassificationProvider> panel in Owner.ConfigurationPanels)
            {
                AddPanel(panel);
            }
        }
        #endregion

        #region Event Handlers

        void RefreshData(object sender, EventArgs e)
        {
            Operation operation = new Operation();

            try
            {
                // The calls run in a fixed order: stop monitoring, load into the operation, then
                // resume monitoring.
                PowershellHelper.Unmonitor(Owner);
                try
                {
                    PowershellHelper.Load(Owner, operation);
                }
                finally
                {
                    PowershellHelper.Monitor(Owner);
                }

                // The operation is completed only if Load has not already completed it, so it is
                // never set complete twice.
                if (!operation.IsComplete)
                    operation.SetComplete();

                // show data only if the tab is visible
                foreach (DevComponents.DotNetBar.TabItem tabItem in Tabs.Tabs)
                {
                    PagePanel<ClassificationProvider> panel = tabItem.AttachedControl as PagePanel<ClassificationProvider>;
                    // Panels without a created handle have never been displayed, so they are
                    // skipped.
                    if (panel != null && panel.IsHandleCreated)
                        panel.UIFromConfiguration(UpdateHint.Refresh);
                }

                // Errors that are recorded in the operation, rather than thrown, are shown here
                // with the operation's full text. Thrown exceptions go to the catch block below.
                if (operation.CurrentState == Operation.State.Error)
                {
                    MessageBox.Show(string.Format("There was an error processing this operation. Full error details shown below:{0}{1}",
                        Environment.NewLine, operation.ToString()));
                }

                // This is raised last so that ProviderNode recomputes its name and icon from the
                // reloaded settings.
                Owner.OnEnabledChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ExceptionMessageBox.Show(ex);
            }
        }
        #endregion
    }
}
