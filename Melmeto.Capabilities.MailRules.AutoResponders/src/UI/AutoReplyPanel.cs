/*
 * Builds the Auto-Response tab, which stacks five sub panels for sender, recipients, content,
 * delivery and loop detection under icon labels, with one master checkbox above them. The checkbox
 * writes AutoReplyOptions.Enabled and, through UpdateUI, enables or disables every panel that
 * ChildPanels returns. While replies are off, the sub panels' own settings are kept but cannot be
 * edited. Controls are created in Initialize rather than in a constructor, and UIFromConfiguration
 * later loads the stored Enabled flag into the checkbox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar;
using CheckBoxX = Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX;


namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    public class AutoReplyPanel : ContainerPagePanel<Policy>
    {
        #region Components

        // The required designer variable.
        private IContainer components;
        private AutoReplySenderSubPanel spnlSender;
        private LabelX lblSender;
        private AutoReplyRecipientsSubPanel spnlRecipients;
        private LabelX lblRecipients;
        private MelmetoCheckBoxX cbSendAutoResponse;
        private LabelX lblContent;
        private AutoReplyContentSubPanel spnlContent;
        private LabelX lblLoopDetection;
        private AutoReplyLoopDetectionSubPanel spnlLoopDetection;
        private LabelX lblAutoReply;
        private AutoReplyDeliverySubPanel spnlDeliveryOption;
        private LabelX lblDeliveryOption;

        #endregion

        #region Private Methods
        private void cbSendAutoResponse_CheckedChanged(object sender, EventArgs e)
        {
            TypedPanelOwner.Enabled = ((CheckBoxX)sender).Checked;
            UpdateUI();
        }
        private void UpdateUI()
        {
            bool enabled = (cbSendAutoResponse.Checked);

            // Disabling a sub panel also disables the controls inside it, so the loop-detection
            // inputs stay greyed out here even if that panel's own checkbox is ticked.
            foreach (var panel in ChildPanels)
            {
                panel.Enabled = enabled;
            }
        }
        
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                if (Owner != null)
                {
                    return (AutoResponderCapabilityConfiguration)Owner.Configuration;
                }

                return null;
            }
        }

        /// <summary>
        /// Unlike the loop-detection panel, this owner is the whole AutoReplyOptions object; it is
        /// null when no Owner is set.
        /// </summary>
        private AutoReplyOptions TypedPanelOwner
        {
            get
            {
                if (TypedConfiguration != null)
                {
                    return TypedConfiguration.AutoReplyOptions;
                }

                return null;
            }
        }

        #endregion

        #region ContainerPagePanel<Policy> Members
        protected override IEnumerable<ContainablePagePanel<Policy>> ChildPanels
        {
            get
            {
                // A new array is built from the designer fields on each call, so it holds nulls
                // until InitializeComponent has run; a new sub panel must be added here for the
                // checkbox to enable and disable it.
                return new ContainablePagePanel<Policy>[] { spnlSender, spnlRecipients, spnlContent, spnlLoopDetection, spnlDeliveryOption };
            }
        }

        public override void Initialize()
        {
            // This runs before base.Initialize and UpdateUI because the sub panel fields that
            // ChildPanels returns are only created here.
            InitializeComponent();

            base.Initialize();

            // Load icon resources
            lblAutoReply.Image    = IconLibrary.ToSmallBitmap(Icons.AutoReply);
            lblSender.Image       = IconLibrary.ToSmallBitmap(Icons.Sender);
            lblRecipients.Image   = IconLibrary.ToSmallBitmap(Icons.Recipients);
            lblContent.Image      = IconLibrary.ToSmallBitmap(Icons.Content);
            lblLoopDetection.Image = IconLibrary.ToSmallBitmap(Icons.LoopDetection);
            lblDeliveryOption.Image = IconLibrary.ToSmallBitmap(Icons.Delivery);
            // The delivery options fill the width the designer gave them, in its font; a wider font (Mono's DejaVu Sans)
            // runs their text past it, and the group would scroll over its second line. It takes the width they need,
            // which is free beside it.
            spnlDeliveryOption.Width = Math.Max(spnlDeliveryOption.Width, spnlDeliveryOption.PreferredSize.Width);

            PropertyControlMap.Add("AutoReplyOptions.Enabled", cbSendAutoResponse);
            // This matches the sub panels' enabled state to the checkbox before any configuration
            // has been loaded.
            UpdateUI();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // When the value changes, the CheckedChanged handler writes it back and calls
            // UpdateUI, which enables or disables the sub panels to match.
            cbSendAutoResponse.Checked = TypedPanelOwner.Enabled;
        }

        #endregion


        public override string TabCaption
        {
            get { return "Auto-Response"; }
        }

        public override PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return TypedPanelOwner; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.AutoReply; }
        }

        #region Clean up

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSender = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.lblRecipients = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.cbSendAutoResponse = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblContent = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.lblLoopDetection = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.spnlContent = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AutoReplyContentSubPanel();
            this.spnlRecipients = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AutoReplyRecipientsSubPanel();
            this.spnlSender = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AutoReplySenderSubPanel();
            this.spnlLoopDetection = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AutoReplyLoopDetectionSubPanel();
            this.lblAutoReply = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.spnlDeliveryOption = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AutoReplyDeliverySubPanel();
            this.lblDeliveryOption = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.SuspendLayout();
            // lblSender
            this.lblSender.AutoSize = true;
            this.lblSender.Location = new System.Drawing.Point(40, 42);
            this.lblSender.Name = "lblSender";
            this.lblSender.Size = new System.Drawing.Size(38, 15);
            this.lblSender.TabIndex = 2;
            this.lblSender.Text = "Sender";
            // lblRecipients
            this.lblRecipients.AntiAlias = false;
            this.lblRecipients.AutoSize = true;
            this.lblRecipients.Location = new System.Drawing.Point(40, 158);
            this.lblRecipients.Name = "lblRecipients";
            this.lblRecipients.Size = new System.Drawing.Size(61, 15);
            this.lblRecipients.TabIndex = 4;
            this.lblRecipients.Text = "Recipient(s)";
            // cbSendAutoResponse
            this.cbSendAutoResponse.AntiAlias = false;
            this.cbSendAutoResponse.AutoSize = true;
            this.cbSendAutoResponse.Location = new System.Drawing.Point(20, 21);
            this.cbSendAutoResponse.Name = "cbSendAutoResponse";
            this.cbSendAutoResponse.Size = new System.Drawing.Size(137, 15);
            this.cbSendAutoResponse.TabIndex = 1;
            this.cbSendAutoResponse.Text = "Send an auto-response";
            this.cbSendAutoResponse.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSendAutoResponse.CheckedChanged += new System.EventHandler(this.cbSendAutoResponse_CheckedChanged);
            // lblContent
            this.lblContent.AntiAlias = false;
            this.lblContent.AutoSize = true;
            this.lblContent.Location = new System.Drawing.Point(40, 296);
            this.lblContent.Name = "lblContent";
            this.lblContent.Size = new System.Drawing.Size(41, 15);
            this.lblContent.TabIndex = 6;
            this.lblContent.Text = "Content";
            // lblLoopDetection
            this.lblLoopDetection.AntiAlias = false;
            this.lblLoopDetection.AutoSize = true;
            this.lblLoopDetection.Location = new System.Drawing.Point(40, 447);
            this.lblLoopDetection.Name = "lblLoopDetection";
            this.lblLoopDetection.Size = new System.Drawing.Size(76, 15);
            this.lblLoopDetection.TabIndex = 10;
            this.lblLoopDetection.Text = "Loop Detection";
            // spnlContent
            this.spnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spnlContent.AutoScroll = true;
            this.spnlContent.Location = new System.Drawing.Point(58, 315);
            this.spnlContent.Margin = new System.Windows.Forms.Padding(0);
            this.spnlContent.Name = "spnlContent";
            this.spnlContent.Size = new System.Drawing.Size(595, 69);
            this.spnlContent.TabIndex = 7;
            // spnlRecipients
            this.spnlRecipients.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spnlRecipients.AutoScroll = true;
            this.spnlRecipients.Location = new System.Drawing.Point(58, 179);
            this.spnlRecipients.Margin = new System.Windows.Forms.Padding(0);
            this.spnlRecipients.Name = "spnlRecipients";
            this.spnlRecipients.Size = new System.Drawing.Size(595, 116);
            this.spnlRecipients.TabIndex = 5;
            // spnlSender
            this.spnlSender.AccessibleRole = System.Windows.Forms.AccessibleRole.Default;
            this.spnlSender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spnlSender.AutoScroll = true;
            this.spnlSender.Location = new System.Drawing.Point(58, 60);
            this.spnlSender.Margin = new System.Windows.Forms.Padding(0);
            this.spnlSender.Name = "spnlSender";
            this.spnlSender.Size = new System.Drawing.Size(595, 96);
            this.spnlSender.TabIndex = 3;
            // spnlLoopDetection
            this.spnlLoopDetection.AutoScroll = true;
            this.spnlLoopDetection.Location = new System.Drawing.Point(58, 468);
            this.spnlLoopDetection.Margin = new System.Windows.Forms.Padding(0);
            this.spnlLoopDetection.Name = "spnlLoopDetection";
            this.spnlLoopDetection.Size = new System.Drawing.Size(349, 64);
            this.spnlLoopDetection.TabIndex = 11;
            // lblAutoReply
            this.lblAutoReply.AntiAlias = false;
            this.lblAutoReply.AutoSize = true;
            this.lblAutoReply.Location = new System.Drawing.Point(3, 0);
            this.lblAutoReply.Name = "lblAutoReply";
            this.lblAutoReply.Size = new System.Drawing.Size(78, 15);
            this.lblAutoReply.TabIndex = 0;
            this.lblAutoReply.Text = "Auto-Response";
            // spnlDeliveryOption
            this.spnlDeliveryOption.AutoScroll = true;
            this.spnlDeliveryOption.Location = new System.Drawing.Point(58, 405);
            this.spnlDeliveryOption.Name = "spnlDeliveryOption";
            this.spnlDeliveryOption.Size = new System.Drawing.Size(385, 38);
            this.spnlDeliveryOption.TabIndex = 9;
            // lblDeliveryOption
            this.lblDeliveryOption.AntiAlias = false;
            this.lblDeliveryOption.AutoSize = true;
            this.lblDeliveryOption.Location = new System.Drawing.Point(40, 384);
            this.lblDeliveryOption.Name = "lblDeliveryOption";
            this.lblDeliveryOption.Size = new System.Drawing.Size(42, 15);
            this.lblDeliveryOption.TabIndex = 8;
            this.lblDeliveryOption.Text = "Delivery";
            // AutoReplyPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDeliveryOption);
            this.Controls.Add(this.spnlDeliveryOption);
            this.Controls.Add(this.lblAutoReply);
            this.Controls.Add(this.spnlLoopDetection);
            this.Controls.Add(this.lblLoopDetection);
            this.Controls.Add(this.spnlContent);
            this.Controls.Add(this.lblContent);
            this.Controls.Add(this.cbSendAutoResponse);
            this.Controls.Add(this.lblRecipients);
            this.Controls.Add(this.spnlRecipients);
            this.Controls.Add(this.lblSender);
            this.Controls.Add(this.spnlSender);
            this.Name = "AutoReplyPanel";
            this.Size = new System.Drawing.Size(675, 532);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
