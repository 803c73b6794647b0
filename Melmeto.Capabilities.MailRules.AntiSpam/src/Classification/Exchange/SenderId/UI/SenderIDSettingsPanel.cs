/*
 * Extends the general settings panel with a button that opens the spoofed-action editor in a modal
 * dialog. The dialog is given this panel's Owner as its own Owner, and the form is disposed once
 * the dialog closes.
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

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI
{
    public partial class SenderIDSettingsPanel : GeneralSettingsPanel
    {
        public SenderIDSettingsPanel()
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
            using (var form = new MelmetoConsoleForm<ClassificationProvider>())
            {
                form.Owner = Owner;

                var panel = new SpoofedActionSettingsEditorPanel();

                form.Width = 520;
                form.Height = 390;
                form.PagePanel = panel;
                form.StartPosition = FormStartPosition.CenterParent;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                // The dialog has a fixed size, is centred on its parent, and has no maximize or
                // minimize box and no taskbar entry. ShowDialog blocks until the dialog is closed,
                // after which using disposes the form.
                form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;
                form.ShowDialog();
            }
        }

        #endregion
    }
}
