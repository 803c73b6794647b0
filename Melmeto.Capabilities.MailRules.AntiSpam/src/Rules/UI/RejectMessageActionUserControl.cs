/*
 * Edits the reject action: two radio-style check boxes choose RejectMode, and two text boxes hold
 * the SMTP reply code and response. UIFromConfiguration loads all four controls with isLoading
 * set, so the change handlers do not write back while loading. After that, each edit is written
 * into the settings at once, and ConfigurationFromUI writes both text values again. UpdateUI
 * enables the code and response fields only in RejectResponse mode.
 */
using Melmeto.Console.Elements;
using PPE = Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using System;
using System.Windows.Forms;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    public partial class RejectMessageActionUserControl : Melmeto.Console.Elements.PagePanel<AntiSpamActionSettings>
    {
        public RejectMessageActionUserControl()
        {
        }

        public override void Initialize()
        {
            InitializeComponent();

            this.PropertyControlMap.Add(RejectMessageActionSettings.PropertyNames.RejectCode, this.replyCodeEditor);
            this.PropertyControlMap.Add(RejectMessageActionSettings.PropertyNames.RejectResponce, this.responseEditor);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Setting Checked and Text below raises the change handlers; this flag makes them
            // return without touching the settings or calling UpdateUI.
            isLoading = true;

            // There is no default branch, so for any other mode neither box is checked here and
            // both keep their earlier state.
            switch (this.ActionSettings.RejectMode)
            {
                case RejectMode.SilentDelete: this.deleteMessageEditor.Checked = true; break;
                case RejectMode.RejectResponse: this.rejectMessageEditor.Checked = true; break;
            }

            this.replyCodeEditor.Text = this.ActionSettings.RejectCode;
            this.responseEditor.Text = this.ActionSettings.RejectResponce;

            isLoading = false;
            // Called once after loading so that the enabled state matches the loaded mode.
            UpdateUI();
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            // Repeats what the TextChanged handlers have already written, so the settings hold the
            // current text even if an edit was skipped while loading.
            this.ActionSettings.RejectCode = this.replyCodeEditor.Text;
            this.ActionSettings.RejectResponce = this.responseEditor.Text;
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return this.ActionSettings; }
        }

        private void replyCodeEditor_TextChanged(object sender, EventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            this.ActionSettings.RejectCode = this.replyCodeEditor.Text;
        }

        private void responseEditor_TextChanged(object sender, EventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            this.ActionSettings.RejectResponce = this.responseEditor.Text;
        }

        private void deleteMessageEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            // The unchecking event of the other box also lands in its own handler but changes
            // nothing; only the newly checked box sets the mode.
            if (this.deleteMessageEditor.Checked)
            {
                this.ActionSettings.RejectMode = RejectMode.SilentDelete;
            }
            UpdateUI();
        }

        private void rejectMessageEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            if (this.rejectMessageEditor.Checked)
            {
                this.ActionSettings.RejectMode = RejectMode.RejectResponse;
            }
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Example: in SilentDelete mode both labels and both editors are disabled; in
            // RejectResponse mode all four are enabled.
            this.lblReplyCode.Enabled = 
                this.lblResponse.Enabled = 
                this.replyCodeEditor.Enabled = 
                this.responseEditor.Enabled = (this.ActionSettings.RejectMode == RejectMode.RejectResponse);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
