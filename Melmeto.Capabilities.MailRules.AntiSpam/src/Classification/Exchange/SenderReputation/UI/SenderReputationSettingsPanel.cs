/*
 * Extends the general settings panel with a button that opens a two-tab modal dialog for sender
 * confidence and sender reputation actions. The dialog gets this panel's Owner as its form owner,
 * and both tab panels are created with ClonePanelOwner set. The form is disposed once the dialog
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.Connectors.MailRules;
using Melmeto.Console;
using Melmeto.ManagementConsole;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI
{
    public partial class SenderReputationSettingsPanel : GeneralSettingsPanel
    {
        public SenderReputationSettingsPanel()
        {
            // Controls are built in the constructor, so settingsLabel already exists when
            // Initialize sets its image.
            InitializeComponent();
        }

        public override void Initialize()
        {
            base.Initialize();

            settingsLabel.Image = IconLibrary.ToSmallBitmap(Icons.Action);
        }

        #region Event Handlers

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            using (var form = new TabbedForm<ClassificationProvider>())
            {

                form.FormOwner = Owner;
                form.Text = "Sender Reputation Advanced Action Settings";
                form.Panels.Add(new SenderConfidenceEditorPanel { ClonePanelOwner = true });
                form.Panels.Add(new SenderReputationActionEditorPanel { ClonePanelOwner = true });
                // Passing this makes the panel the dialog's owner window, and the call blocks
                // until the dialog is closed.
                form.ShowDialog(this);
            }
        }

        #endregion
    }
}
