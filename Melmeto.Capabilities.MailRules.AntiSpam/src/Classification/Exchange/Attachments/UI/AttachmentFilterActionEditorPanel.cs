/*
 * Lets the administrator pick the attachment filter's action and edit its two notice texts. Three
 * radio-style check boxes stand for "Reject", "Strip" and "SilentDelete", and two text boxes hold
 * the rejection reply and the removal notice. UIFromConfiguration copies the owner's
 * AttachmentFilterListConfig into the controls with isUpdating set, so the change handlers that
 * its own assignments fire do nothing. Outside that window, each handler writes its change
 * straight into the config. ConfigurationFromUI writes all values back at once. UpdateUI enables
 * each text editor only when its action is selected and the page itself is enabled, and the page
 * is enabled only while the transport agent is valid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI
{
    public class AttachmentFilterActionEditorPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// Set while UIFromConfiguration pushes config values into the controls; every event
        /// handler returns at once while it is true, so loading does not write back into the
        /// config.
        /// </summary>
        private bool isUpdating;
        private IContainer components;
        private Common.UI.IconLabel actionHeaderLabel;
        private Common.UI.IconLabel headerLabel;
        private Common.UI.IconLabel removalNotificationLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX removalNotificationEditor;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbStripAttachment;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbRejectMessage;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSilentDelete;
        private Common.UI.IconLabel rejectionNotificationLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX rejectionNotificationEditor;

        /// <summary>
        /// Casts Owner to AttachmentFilter on every access, so the panel needs that owner type.
        /// </summary>
        private AttachmentFilterListConfig AttachmentFilterListConfig
        {
            get
            {
                return ((AttachmentFilter)Owner).AttachmentFilterListConfig;
            }
        }

        #region Abstract members implementation

        public override string TabCaption
        {
            get { return "Settings"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new Common.Imaging.Icons.IconHolder(new Common.Imaging.Icons.IconHolder(typeof (Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Action"))); }
        }

        #endregion

        /// <summary>
        /// The controls are built here and not in a constructor, so every control field stays null
        /// until Initialize has run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // Maps config property paths to the controls that stand for them; the Action path maps
            // to the header label, not to one of the check boxes.
            this.PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.Action",
                                        headerLabel);
            this.PropertyControlMap.Add(
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.RejectResponse",
                rejectionNotificationEditor);
            this.PropertyControlMap.Add(
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.AdminMessage",
                removalNotificationEditor);
            
            actionHeaderLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.Action);
        }

        #region Overrides

        /// <summary>
        /// Returns the list config rather than the filter itself, so the base page treats that
        /// config as the object being edited.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get
            {
                return this.AttachmentFilterListConfig;
            }
        }

        #endregion

        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Keeps the CheckedChanged and TextChanged handlers quiet while the controls are
            // filled.
            isUpdating = true;

            // An action string other than these three leaves every check box as it was.
            switch (this.AttachmentFilterListConfig.AttachmentRemovalAction)
            {
                case "Reject":
                    cbRejectMessage.Checked = true;
                    break;
                case "Strip":
                    cbStripAttachment.Checked = true;
                    break;
                case "SilentDelete":
                    this.cbSilentDelete.Checked = true;
                    break;
            }

            rejectionNotificationEditor.Text = AttachmentFilterListConfig.RejectResponse;
            removalNotificationEditor.Text = AttachmentFilterListConfig.AdminMessage;

            // Chained assignment: all nine controls take TransportAgent.IsValid, so a value of
            // false greys out the whole page.
            actionHeaderLabel.Enabled =
                headerLabel.Enabled =
                cbRejectMessage.Enabled =
                rejectionNotificationLabel.Enabled =
                rejectionNotificationEditor.Enabled =
                cbStripAttachment.Enabled =
                removalNotificationLabel.Enabled =
                removalNotificationEditor.Enabled =
                cbSilentDelete.Enabled = ((AttachmentFilter) Owner).TransportAgent.IsValid;

            // headerLabel.Enabled was set just above, so the labels turn GrayText exactly when the
            // transport agent is invalid.
            headerLabel.ForeColor =
                rejectionNotificationLabel.ForeColor =
                removalNotificationLabel.ForeColor =
                headerLabel.Enabled ? SystemColors.WindowText : SystemColors.GrayText;

            // Runs after the page-wide enable pass so it can narrow the enabled editors down to
            // the selected action; run earlier, that pass would overwrite it.
            UpdateUI();
            isUpdating = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            // Reject takes priority over Strip, and when neither is checked the action falls back
            // to "SilentDelete".
            if (cbRejectMessage.Checked)
            {
                AttachmentFilterListConfig.AttachmentRemovalAction = "Reject";
            }
            else if (cbStripAttachment.Checked)
            {
                AttachmentFilterListConfig.AttachmentRemovalAction = "Strip";
            }
            else
            {
                AttachmentFilterListConfig.AttachmentRemovalAction = "SilentDelete";
            }
           
            // Both texts are saved whatever the action, so a reply text that is not in use is kept
            // across action changes.
            AttachmentFilterListConfig.RejectResponse = rejectionNotificationEditor.Text;
            AttachmentFilterListConfig.AdminMessage = removalNotificationEditor.Text;
        }

        /// <summary>
        /// Writes the action straight into the config and refreshes which notice editor is enabled.
        /// </summary>
        private void cbRejectMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating || !cbRejectMessage.Checked)
            {
                return;
            }
            AttachmentFilterListConfig.AttachmentRemovalAction = "Reject";
            UpdateUI();
        }

        /// <summary>
        /// Every text change updates RejectResponse at once, without waiting for
        /// ConfigurationFromUI.
        /// </summary>
        private void rejectionNotificationEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            AttachmentFilterListConfig.RejectResponse = rejectionNotificationEditor.Text;
        }

        private void cbStripAttachment_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            AttachmentFilterListConfig.AttachmentRemovalAction = "Strip";
            UpdateUI();
        }

        private void removalNotificationEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            AttachmentFilterListConfig.AdminMessage = removalNotificationEditor.Text;
        }

        private void cbSilentDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            AttachmentFilterListConfig.AttachmentRemovalAction = "SilentDelete";
            UpdateUI();
        }

        /// <summary>
        /// Enables an editor and its label only when its check box is enabled and the config action
        /// matches. For example, a valid agent with "Strip" enables only the removal notice, and
        /// "SilentDelete" enables neither editor.
        /// </summary>
        private void UpdateUI()
        {
            rejectionNotificationLabel.Enabled =
                rejectionNotificationEditor.Enabled =
                    cbRejectMessage.Enabled &&
                    AttachmentFilterListConfig.AttachmentRemovalAction == "Reject";

            removalNotificationLabel.Enabled =
                removalNotificationEditor.Enabled =
                    cbStripAttachment.Enabled &&
                    AttachmentFilterListConfig.AttachmentRemovalAction == "Strip";
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the controls so that each text editor sits under its action: Reject at y 52, its
        /// editor at 98, Strip at 128, its editor at 174, and SilentDelete at 204.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.headerLabel = new Melmeto.Common.UI.IconLabel();
            this.removalNotificationLabel = new Melmeto.Common.UI.IconLabel();
            this.cbStripAttachment = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbRejectMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSilentDelete = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.rejectionNotificationLabel = new Melmeto.Common.UI.IconLabel();
            this.rejectionNotificationEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.removalNotificationEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // actionHeaderLabel
            // 
            this.actionHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.actionHeaderLabel.Name = "actionHeaderLabel";
            this.actionHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.actionHeaderLabel.Size = new System.Drawing.Size(521, 18);
            this.actionHeaderLabel.TabIndex = 0;
            this.actionHeaderLabel.Text = "Attachment Filter Action";
            // 
            // headerLabel
            // 
            this.headerLabel.Location = new System.Drawing.Point(23, 31);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(467, 15);
            this.headerLabel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
            this.headerLabel.TabIndex = 1;
            this.headerLabel.Text = "When a message with an attachment in the file types list is detected, apply the following action:";
            // 
            // removalNotificationLabel
            // 
            this.removalNotificationLabel.Location = new System.Drawing.Point(44, 153);
            this.removalNotificationLabel.Name = "removalNotificationLabel";
            this.removalNotificationLabel.Size = new System.Drawing.Size(159, 15);
            this.removalNotificationLabel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
            this.removalNotificationLabel.TabIndex = 1;
            this.removalNotificationLabel.Text = "Attachment removal notification:";
            // 
            // cbStripAttachment
            // 
            this.cbStripAttachment.AutoSize = true;
            this.cbStripAttachment.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbStripAttachment.Location = new System.Drawing.Point(23, 128);
            this.cbStripAttachment.Name = "cbStripAttachment";
            this.cbStripAttachment.RadioGroup = null;
            this.cbStripAttachment.Size = new System.Drawing.Size(300, 15);
            this.cbStripAttachment.TabIndex = 6;
            this.cbStripAttachment.Text = "Strip attachment and replace it with the notification below";
            this.cbStripAttachment.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbStripAttachment.CheckedChanged += new System.EventHandler(this.cbStripAttachment_CheckedChanged);
            // 
            // cbRejectMessage
            // 
            this.cbRejectMessage.AutoSize = true;
            this.cbRejectMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbRejectMessage.Location = new System.Drawing.Point(23, 52);
            this.cbRejectMessage.Name = "cbRejectMessage";
            this.cbRejectMessage.RadioGroup = null;
            this.cbRejectMessage.Size = new System.Drawing.Size(101, 15);
            this.cbRejectMessage.TabIndex = 5;
            this.cbRejectMessage.Text = "Reject message";
            this.cbRejectMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbRejectMessage.CheckedChanged += new System.EventHandler(this.cbRejectMessage_CheckedChanged);
            // 
            // cbSilentDelete
            // 
            this.cbSilentDelete.AutoSize = true;
            this.cbSilentDelete.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbSilentDelete.Location = new System.Drawing.Point(23, 204);
            this.cbSilentDelete.Name = "cbSilentDelete";
            this.cbSilentDelete.RadioGroup = null;
            this.cbSilentDelete.Size = new System.Drawing.Size(335, 15);
            this.cbSilentDelete.TabIndex = 6;
            this.cbSilentDelete.Text = "Silently delete the message and attachments without notification";
            this.cbSilentDelete.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSilentDelete.CheckedChanged += new System.EventHandler(this.cbSilentDelete_CheckedChanged);
            // 
            // rejectionNotificationLabel
            // 
            this.rejectionNotificationLabel.Location = new System.Drawing.Point(44, 77);
            this.rejectionNotificationLabel.Name = "rejectionNotificationLabel";
            this.rejectionNotificationLabel.Size = new System.Drawing.Size(153, 15);
            this.rejectionNotificationLabel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
            this.rejectionNotificationLabel.TabIndex = 1;
            this.rejectionNotificationLabel.Text = "Attachment rejection message:";
            // 
            // rejectionNotificationEditor
            // 
            this.rejectionNotificationEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rejectionNotificationEditor.Border.Class = "TextBoxBorder";
            this.rejectionNotificationEditor.Location = new System.Drawing.Point(44, 98);
            this.rejectionNotificationEditor.Name = "rejectionNotificationEditor";
            this.rejectionNotificationEditor.Size = new System.Drawing.Size(443, 20);
            this.rejectionNotificationEditor.TabIndex = 4;
            this.rejectionNotificationEditor.TextChanged += new System.EventHandler(this.rejectionNotificationEditor_TextChanged);
            // 
            // removalNotificationEditor
            // 
            this.removalNotificationEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.removalNotificationEditor.Border.Class = "TextBoxBorder";
            this.removalNotificationEditor.Location = new System.Drawing.Point(44, 174);
            this.removalNotificationEditor.Name = "removalNotificationEditor";
            this.removalNotificationEditor.Size = new System.Drawing.Size(443, 20);
            this.removalNotificationEditor.TabIndex = 4;
            this.removalNotificationEditor.TextChanged += new System.EventHandler(this.removalNotificationEditor_TextChanged);
            // 
            // AttachmentFilterActionEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbSilentDelete);
            this.Controls.Add(this.cbStripAttachment);
            this.Controls.Add(this.cbRejectMessage);
            this.Controls.Add(this.rejectionNotificationEditor);
            this.Controls.Add(this.removalNotificationEditor);
            this.Controls.Add(this.rejectionNotificationLabel);
            this.Controls.Add(this.removalNotificationLabel);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.actionHeaderLabel);
            this.Name = "AttachmentFilterActionEditorPanel";
            this.Size = new System.Drawing.Size(524, 508);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
