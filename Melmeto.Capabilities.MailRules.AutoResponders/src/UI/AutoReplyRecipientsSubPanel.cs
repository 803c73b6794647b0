/*
 * Binds the auto-reply recipient options of a policy's auto-responder configuration to two check
 * boxes and three directory-resolving address editors. UIFromConfiguration copies the stored
 * options into the controls. Each control's change event writes its new value straight back to the
 * same options object, so there is no separate save step. Every access goes through
 * TypedPanelOwner, which walks from Owner to the recipient options on each call instead of caching
 * them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices;
using Melmeto.Common.UI.Editors.Lightweight_Editors;
using Melmeto.Common.UI.Editors;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    /// <summary>
    /// A UI for handling the edition of people who directly receive the email that triggers an auto-response.
    /// </summary>
    public class AutoReplyRecipientsSubPanel : 
        ContainablePagePanel<Policy>
    {
        #region UI Implementation

        private IContainer components;
        private MelmetoCheckBoxX cbSendToOriginalSender;
        private MelmetoCheckBoxX cbSendToOriginalRecipients;
        private Panel pnlAdditionalRecipients;
        /// <summary>
        /// The three editors hold the additional To, CC and BCC lines as text; their directory
        /// lookups are limited to mail-enabled entries once UIFromConfiguration has run.
        /// </summary>
        private ARAutoResponseResolverTemplateEditor txtAddBCC;
        private Label lblAddBCC;
        private ARAutoResponseResolverTemplateEditor txtAddCC;
        private Label lblAddCC;
        private ARAutoResponseResolverTemplateEditor txtAddTo;
        private Label lblAddTo;

        private void cbSendToOriginalSender_CheckedChanged(object sender, EventArgs e)
        {
            // Requires an attached owner, because TypedPanelOwner is dereferenced without a null
            // check; the new check state is copied into the options immediately.
            TypedPanelOwner.SendToOriginalSender = ((CheckBoxX)sender).Checked;
        }

        private void cbSendToOriginalRecipients_CheckedChanged(object sender, EventArgs e)
        {
            TypedPanelOwner.SendToOriginalRecipients = ((CheckBoxX)sender).Checked;
        }

        private void txtAddTo_ContentChange(object sender, EventArgs e)
        {
            // The editor's whole Text replaces AdditionalTo on every content change; nothing is
            // parsed or checked here.
            TypedPanelOwner.AdditionalTo = ((Control)sender).Text;
        }

        private void txtAddCC_ContentChange(object sender, EventArgs e)
        {
            TypedPanelOwner.AdditionalCC = ((Control)sender).Text;
        }

        private void txtAddBCC_ContentChange(object sender, EventArgs e)
        {
            TypedPanelOwner.AdditionalBCC = ((Control)sender).Text;
        }

        #endregion

        #region Constructor

        public AutoReplyRecipientsSubPanel()
        {
            // Creates, places and wires the controls; no owner is needed until a control value
            // changes.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Returns Owner as a AutoResponderCapabilityConfiguration.
        /// </summary>
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                // The explicit cast throws InvalidCastException if the owner's configuration is of
                // another type; a missing owner gives null instead.
                if (Owner != null)
                    return (AutoResponderCapabilityConfiguration)Owner.Configuration;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns this page's owner (the options defining who to send the email to)
        /// </summary>
        private AutoReplyRecipientOptions TypedPanelOwner
        {
            get
            {
                // Null only when there is no owner; AutoReplyOptions is read without a check, so
                // it must be present.
                if (TypedConfiguration != null)
                    return TypedConfiguration.AutoReplyOptions.RecipientOption;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the recipient options as a PPEObject.
        /// </summary>
        protected override Melmeto.PolicyProcessingEngine.PPEObject PanelOwnerImpl
        {
            get
            {
                // Lets the base panel work with the recipient options as a PPEObject; null while
                // no owner is attached.
                return TypedPanelOwner;
            }
        }

        /// <summary>
        /// Updates the UIs according to the status of the recipient options.
        /// </summary>
        /// <param name="hint">UpdateHint</param>
        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            // The base refresh runs first, then the stored options are copied into the controls.
            base.UIFromConfiguration(hint);
            cbSendToOriginalSender.Checked = TypedPanelOwner.SendToOriginalSender;
            cbSendToOriginalRecipients.Checked = TypedPanelOwner.SendToOriginalRecipients;
            // The mail-enabled filter is applied before the stored text is loaded and is reapplied
            // on every refresh.
            txtAddTo.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddBCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddTo.Text = TypedPanelOwner.AdditionalTo;
            txtAddCC.Text = TypedPanelOwner.AdditionalCC;
            txtAddBCC.Text = TypedPanelOwner.AdditionalBCC;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not during finalization;
            // base disposal always runs last.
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
            this.cbSendToOriginalSender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSendToOriginalRecipients = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlAdditionalRecipients = new System.Windows.Forms.Panel();
            this.txtAddBCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor();
            this.lblAddBCC = new System.Windows.Forms.Label();
            this.txtAddCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor();
            this.lblAddCC = new System.Windows.Forms.Label();
            this.txtAddTo = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor();
            this.lblAddTo = new System.Windows.Forms.Label();
            this.pnlAdditionalRecipients.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbSendToOriginalSender
            // 
            this.cbSendToOriginalSender.AntiAlias = false;
            this.cbSendToOriginalSender.AutoSize = true;
            this.cbSendToOriginalSender.Location = new System.Drawing.Point(0, 0);
            this.cbSendToOriginalSender.Name = "cbSendToOriginalSender";
            this.cbSendToOriginalSender.Size = new System.Drawing.Size(209, 15);
            this.cbSendToOriginalSender.TabIndex = 0;
            this.cbSendToOriginalSender.Text = "Send auto-response to original sender";
            this.cbSendToOriginalSender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSendToOriginalSender.CheckedChanged += new System.EventHandler(this.cbSendToOriginalSender_CheckedChanged);
            // 
            // cbSendToOriginalRecipients
            // 
            this.cbSendToOriginalRecipients.AntiAlias = false;
            this.cbSendToOriginalRecipients.AutoSize = true;
            this.cbSendToOriginalRecipients.Location = new System.Drawing.Point(0, 21);
            this.cbSendToOriginalRecipients.Name = "cbSendToOriginalRecipients";
            this.cbSendToOriginalRecipients.Size = new System.Drawing.Size(230, 15);
            this.cbSendToOriginalRecipients.TabIndex = 2;
            this.cbSendToOriginalRecipients.Text = "Send auto-response to original recipient(s)";
            this.cbSendToOriginalRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSendToOriginalRecipients.CheckedChanged += new System.EventHandler(this.cbSendToOriginalRecipients_CheckedChanged);
            // 
            // pnlAdditionalRecipients
            // 
            this.pnlAdditionalRecipients.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAdditionalRecipients.Controls.Add(this.txtAddBCC);
            this.pnlAdditionalRecipients.Controls.Add(this.lblAddBCC);
            this.pnlAdditionalRecipients.Controls.Add(this.txtAddCC);
            this.pnlAdditionalRecipients.Controls.Add(this.lblAddCC);
            this.pnlAdditionalRecipients.Controls.Add(this.txtAddTo);
            this.pnlAdditionalRecipients.Controls.Add(this.lblAddTo);
            this.pnlAdditionalRecipients.Location = new System.Drawing.Point(0, 39);
            this.pnlAdditionalRecipients.Margin = new System.Windows.Forms.Padding(0);
            this.pnlAdditionalRecipients.Name = "pnlAdditionalRecipients";
            this.pnlAdditionalRecipients.Size = new System.Drawing.Size(718, 77);
            this.pnlAdditionalRecipients.TabIndex = 3;
            // 
            // txtAddBCC
            // 
            this.txtAddBCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddBCC.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddBCC.Location = new System.Drawing.Point(293, 55);
            this.txtAddBCC.Name = "txtAddBCC";
            this.txtAddBCC.Size = new System.Drawing.Size(402, 21);
            this.txtAddBCC.TabIndex = 5;
            this.txtAddBCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtAddBCC_ContentChange);
            // 
            // lblAddBCC
            // 
            this.lblAddBCC.AutoSize = true;
            this.lblAddBCC.Location = new System.Drawing.Point(0, 59);
            this.lblAddBCC.Name = "lblAddBCC";
            this.lblAddBCC.Size = new System.Drawing.Size(179, 13);
            this.lblAddBCC.TabIndex = 4;
            this.lblAddBCC.Text = "Add these addresses to the BCC line";
            // 
            // txtAddCC
            // 
            this.txtAddCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddCC.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddCC.Location = new System.Drawing.Point(293, 29);
            this.txtAddCC.Name = "txtAddCC";
            this.txtAddCC.Size = new System.Drawing.Size(402, 21);
            this.txtAddCC.TabIndex = 3;
            this.txtAddCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtAddCC_ContentChange);
            // 
            // lblAddCC
            // 
            this.lblAddCC.AutoSize = true;
            this.lblAddCC.Location = new System.Drawing.Point(0, 33);
            this.lblAddCC.Name = "lblAddCC";
            this.lblAddCC.Size = new System.Drawing.Size(172, 13);
            this.lblAddCC.TabIndex = 2;
            this.lblAddCC.Text = "Add these addresses to the CC line";
            // 
            // txtAddTo
            // 
            this.txtAddTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddTo.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddTo.Location = new System.Drawing.Point(293, 3);
            this.txtAddTo.Name = "txtAddTo";
            this.txtAddTo.Size = new System.Drawing.Size(402, 21);
            this.txtAddTo.TabIndex = 1;
            this.txtAddTo.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtAddTo_ContentChange);
            // 
            // lblAddTo
            // 
            this.lblAddTo.AutoSize = true;
            this.lblAddTo.Location = new System.Drawing.Point(0, 7);
            this.lblAddTo.Name = "lblAddTo";
            this.lblAddTo.Size = new System.Drawing.Size(171, 13);
            this.lblAddTo.TabIndex = 0;
            this.lblAddTo.Text = "Add these addresses to the To line";
            // 
            // AutoReplyRecipientsSubPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlAdditionalRecipients);
            this.Controls.Add(this.cbSendToOriginalRecipients);
            this.Controls.Add(this.cbSendToOriginalSender);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AutoReplyRecipientsSubPanel";
            this.Size = new System.Drawing.Size(721, 116);
            this.pnlAdditionalRecipients.ResumeLayout(false);
            this.pnlAdditionalRecipients.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
