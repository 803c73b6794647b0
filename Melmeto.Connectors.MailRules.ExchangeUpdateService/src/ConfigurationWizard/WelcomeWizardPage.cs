/*
 * Mirrors the "manual configuration" checkbox to the ManualConfig value under the "Sent Items
 * Update" subkey of the program's local machine registry root. Showing the page loads the checkbox
 * from that value; ticking it disables Finish, hides Next, and shows and focuses Close, and
 * unticking reverses this. Each change writes the state back as a DWORD of 1 or 0, and the link
 * opens a help topic.
 */
using System;
using System.Windows.Forms;

using Melmeto.Common.Help;
using Melmeto.Common.UI.Wizard;
using Microsoft.Win32;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
    public class WelcomeWizardPage : TitleWizardPage
    {
        /// <summary>
        /// Setting this ticks or unticks the checkbox, whose change handler switches the wizard
        /// buttons and writes the registry value.
        /// </summary>
        public bool AlreadyConfigured
        {
            get { return this.manualConfigurationEditor.Checked; }
            set { this.manualConfigurationEditor.Checked = value; }
        }

        public WelcomeWizardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// base.Show runs first; when the subkey is missing, the checkbox keeps its current state,
        /// and the cast expects the stored value to be a DWORD.
        /// </summary>
        public override void Show(EventArgs e)
        {
            base.Show(e);

            using (RegistryKey melmetoKey = Melmeto.Common.Information.LocalMachineRegistryRoot)
            {
                using (RegistryKey subKey = melmetoKey.OpenSubKey("Sent Items Update"))
                {
                    if (subKey != null)
                    {
                        // 0 gives false and any other number gives true, so a stored 1 ticks the
                        // box.
                        this.AlreadyConfigured = ((int)subKey.GetValue("ManualConfig", 0) == 0) ? false : true;
                    }
                }
            }
        }

        private void helpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HelpRegistrar.OpenUrl(this, "Sent_items_update_service_manual_configuration.htm");
        }

        private void manualConfigurationEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (this.manualConfigurationEditor.Checked)
            {
                Controller.EnableAction(Melmeto.Common.UI.Wizard.ControlActions.Finish, false);

                Controller.ShowAction(ControlActions.Next, false);

                Controller.ShowAction(ControlActions.Close, true);
                Controller.EnableAction(ControlActions.Close, true);
                Controller.FocusAction(ControlActions.Close);
            }
            else
            {
                Controller.EnableAction(Melmeto.Common.UI.Wizard.ControlActions.Finish, true);

                Controller.ShowAction(ControlActions.Close, false);
                Controller.EnableAction(ControlActions.Close, false);

                Controller.ShowAction(ControlActions.Next, true);
                Controller.FocusAction(ControlActions.Next);
            }

            // CreateSubKey opens the subkey or creates it if it is missing, so the first change
            // can write the value even before it exists.
            using (RegistryKey melmetoKey = Melmeto.Common.Information.LocalMachineRegistryRoot)
            {
                using (RegistryKey subKey = melmetoKey.CreateSubKey("Sent Items Update"))
                {
                    subKey.SetValue("ManualConfig", this.AlreadyConfigured ? 1 : 0, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Disposes the designer components before the base page's cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.manualConfigurationEditor = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.controlsHostPanel = new System.Windows.Forms.Panel();
            this.helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.controlsHostPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageTitle
            // 
            this.pageTitle.Text = "Welcome";
            // 
            // pageDescription
            // 
            this.pageDescription.Size = new System.Drawing.Size(458, 16);
            this.pageDescription.Text = "Welcome to the Melmeto Mail Disclaimers Sent Items Update Configuration Wizard";
            // 
            // manualConfigurationEditor
            // 
            this.manualConfigurationEditor.Location = new System.Drawing.Point(3, 2);
            this.manualConfigurationEditor.Name = "manualConfigurationEditor";
            this.manualConfigurationEditor.Size = new System.Drawing.Size(450, 23);
            this.manualConfigurationEditor.TabIndex = 23;
            this.manualConfigurationEditor.Text = "I have manually created the service account and assigned the appropriate rights. " +
                "";
            this.manualConfigurationEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.manualConfigurationEditor.CheckedChanged += new System.EventHandler(this.manualConfigurationEditor_CheckedChanged);
            // 
            // controlsHostPanel
            // 
            this.controlsHostPanel.Controls.Add(this.helpLinkLabel);
            this.controlsHostPanel.Controls.Add(this.manualConfigurationEditor);
            this.controlsHostPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.controlsHostPanel.Location = new System.Drawing.Point(0, 371);
            this.controlsHostPanel.Name = "controlsHostPanel";
            this.controlsHostPanel.Size = new System.Drawing.Size(456, 46);
            this.controlsHostPanel.TabIndex = 25;
            // 
            // helpLinkLabel
            // 
            this.helpLinkLabel.AutoSize = true;
            this.helpLinkLabel.Location = new System.Drawing.Point(4, 30);
            this.helpLinkLabel.Name = "helpLinkLabel";
            this.helpLinkLabel.Size = new System.Drawing.Size(387, 13);
            this.helpLinkLabel.TabIndex = 24;
            this.helpLinkLabel.TabStop = true;
            this.helpLinkLabel.Text = "Why would I need to configure the service account manually and how do I do it?";
            this.helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLinkLabel_LinkClicked);
            // 
            // WelcomeWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.controlsHostPanel);
            this.Description = "Welcome to the Melmeto Mail Disclaimers Sent Items Update Configuration Wizard";
            this.Info = "";
            this.Name = "WelcomeWizardPage";
            this.Title = "Welcome";
            this.Controls.SetChildIndex(this.controlsHostPanel, 0);
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.controlsHostPanel.ResumeLayout(false);
            this.controlsHostPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private CheckBoxX manualConfigurationEditor;
        private System.Windows.Forms.Panel controlsHostPanel;
        private System.Windows.Forms.LinkLabel helpLinkLabel;
    }
}
