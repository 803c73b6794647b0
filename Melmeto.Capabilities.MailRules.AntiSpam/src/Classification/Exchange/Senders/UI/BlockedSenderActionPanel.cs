/*
 * Settings page that picks what happens to mail from a blocked sender: reject it, or stamp it and
 * keep processing. Two radio-style check boxes stand for the two BlockedSenderAction values on the
 * owning SenderFilter's action settings. UIFromConfiguration sets the boxes from the stored action
 * while the isUpdating flag is set. The change handlers write the action straight back on user
 * clicks, and ConfigurationFromUI writes it again from the state of the boxes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    public class BlockedSenderActionPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// True while UIFromConfiguration sets the boxes, so the CheckedChanged handlers skip
        /// writing during that refresh.
        /// </summary>
        private bool isUpdating;

        private IContainer components = null;
        private IconLabel blockedSenderActionHeaderLabel;
        private CheckBoxX cbRejectMessage;
        private CheckBoxX cbStampMessage;
        private LabelX blockedSenderActionLabel;

        /// <summary>
        /// Casts Owner to SenderFilter on every read; any other owner type throws
        /// InvalidCastException.
        /// </summary>
        private BlockedSenderActionSettings ActionSettings
        {
            get { return ((SenderFilter)Owner).BlockedSenderActionSettings; }
        }

        public override string TabCaption
        {
            get { return "Action"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "Action"))); }
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // Registers the instruction label under the Action property key; this must follow
            // InitializeComponent, which creates the label.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.ActionSettings.Action", blockedSenderActionLabel);
            blockedSenderActionHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.Action);
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return ActionSettings; }
        }

        
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            isUpdating = true;
            
            // Each box is checked only when the stored action equals its value, so an action other
            // than these two leaves both boxes unchecked.
            cbRejectMessage.Checked = ActionSettings.Action == BlockedSenderAction.Reject;
            cbStampMessage.Checked = ActionSettings.Action == BlockedSenderAction.StampStatus;

            isUpdating = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            // Only the reject box is tested: if it is unchecked, including when neither box is
            // checked, the action becomes StampStatus.
            if (cbRejectMessage.Checked)
            {
                ActionSettings.Action = BlockedSenderAction.Reject;
            }
            else
            {
                ActionSettings.Action = BlockedSenderAction.StampStatus;
            }
        }

        private void cbRejectMessage_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes raised by UIFromConfiguration's own assignments.
            if (isUpdating)
            {
                return;
            }

            ActionSettings.Action = BlockedSenderAction.Reject;
        }

        private void cbStampMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            ActionSettings.Action = BlockedSenderAction.StampStatus;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.blockedSenderActionHeaderLabel = new IconLabel();
            this.cbRejectMessage = new CheckBoxX();
            this.cbStampMessage = new CheckBoxX();
            this.blockedSenderActionLabel = new LabelX();
            this.SuspendLayout();
            // 
            // blockedSenderActionHeaderLabel
            // 
            this.blockedSenderActionHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockedSenderActionHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.blockedSenderActionHeaderLabel.Name = "blockedSenderActionHeaderLabel";
            this.blockedSenderActionHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.blockedSenderActionHeaderLabel.Size = new System.Drawing.Size(521, 18);
            this.blockedSenderActionHeaderLabel.TabIndex = 0;
            this.blockedSenderActionHeaderLabel.Text = "Blocked Sender Action";
            // 
            // cbRejectMessage
            // 
            this.cbRejectMessage.AutoSize = true;
            this.cbRejectMessage.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.cbRejectMessage.Location = new System.Drawing.Point(23, 56);
            this.cbRejectMessage.Name = "cbRejectMessage";
            this.cbRejectMessage.Size = new System.Drawing.Size(101, 15);
            this.cbRejectMessage.TabIndex = 2;
            this.cbRejectMessage.Text = "Reject message";
            this.cbRejectMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbRejectMessage.CheckedChanged += new EventHandler(this.cbRejectMessage_CheckedChanged);
            // 
            // cbStampMessage
            // 
            this.cbStampMessage.AutoSize = true;
            this.cbStampMessage.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.cbStampMessage.Location = new System.Drawing.Point(23, 81);
            this.cbStampMessage.Name = "cbStampMessage";
            this.cbStampMessage.Size = new System.Drawing.Size(324, 15);
            this.cbStampMessage.TabIndex = 3;
            this.cbStampMessage.Text = "Stamp message with blocked sender and continue processing";
            this.cbStampMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbStampMessage.CheckedChanged += new EventHandler(this.cbStampMessage_CheckedChanged);
            // 
            // blockedSenderActionLabel
            // 
            this.blockedSenderActionLabel.Location = new System.Drawing.Point(23, 31);
            this.blockedSenderActionLabel.Name = "blockedSenderActionLabel";
            this.blockedSenderActionLabel.Size = new System.Drawing.Size(378, 15);
            this.blockedSenderActionLabel.Style = eDotNetBarStyle.OfficeXP;
            this.blockedSenderActionLabel.TabIndex = 1;
            this.blockedSenderActionLabel.Text = "When a sender appears in the Sender Block List, take the following action:";
            // 
            // BlockedSenderActionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.blockedSenderActionLabel);
            this.Controls.Add(this.blockedSenderActionHeaderLabel);
            this.Controls.Add(this.cbStampMessage);
            this.Controls.Add(this.cbRejectMessage);
            this.Name = "BlockedSenderActionPanel";
            this.Size = new System.Drawing.Size(524, 508);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    
}
