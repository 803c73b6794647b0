/*
 * Binds the Original Message page of an auto-responder policy to the OriginalMessageOptions held
 * in the owner's AutoResponderCapabilityConfiguration. Initialize builds the controls, sets
 * directory filters on the address editors and registers property-to-editor pairs, and
 * UIFromConfiguration then pushes the stored options into checkboxes and editors. Each user edit
 * flows back through an event handler that writes straight into the sender, recipient or content
 * option object. Any handler that changes a gating choice also calls UpdateUI, which recomputes
 * which controls are enabled. The option objects are fetched again from Owner on every access, so
 * the panel keeps no copy of the settings.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    /// <summary>
    /// All of the page's state lives in the configuration, and the controls exist only after
    /// Initialize has run, so no other member may touch them before that call.
    /// </summary>
    public class OriginalMessagePanel : PagePanel<Policy>
    {
        #region Form Designer

        /// <summary>
        /// Builds the layout. Each radio-style checkbox carries a Tag string that its handler turns
        /// into an enum with Enum.Parse, so a Tag must match a member name of that enum exactly or
        /// the handler throws ArgumentException. Delivery, Sender and ReplyTo buttons are grouped
        /// by their RadioGroup names.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.lblOriginalMessage = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.cbDeliverMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbAbortDelivery = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbReplyToAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbReplyToIsSender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSenderDomain = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSenderAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbModifySender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSuppressModifyReadReceipts = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbChangeRecipientDomain = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbRedirectAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbModifyRecipients = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSuppressAddReadReceipts = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblAddBCC = new System.Windows.Forms.Label();
            this.lblAddCC = new System.Windows.Forms.Label();
            this.lblAddTo = new System.Windows.Forms.Label();
            this.cbAddRecipients = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbModifySubject = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.txtAddBCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.txtReplyToAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.txtChangeRecipientDomain = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageSingleLineTemplateEditor();
            this.txtAddCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.txtSenderDomain = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageSingleLineTemplateEditor();
            this.txtAddTo = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.txtRedirectAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.txtModifySubject = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageSingleLineTemplateEditor();
            this.txtSenderAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
            this.SuspendLayout();
            //
            //lblOriginalMessage
            //
            this.lblOriginalMessage.AntiAlias = false;
            this.lblOriginalMessage.AutoSize = true;
            this.lblOriginalMessage.Location = new System.Drawing.Point(3, 0);
            this.lblOriginalMessage.Name = "lblOriginalMessage";
            this.lblOriginalMessage.Size = new System.Drawing.Size(88, 15);
            this.lblOriginalMessage.TabIndex = 0;
            this.lblOriginalMessage.Text = "Original Message";
            //
            //cbDeliverMessage
            //
            this.cbDeliverMessage.AntiAlias = false;
            this.cbDeliverMessage.AutoSize = true;
            this.cbDeliverMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDeliverMessage.Location = new System.Drawing.Point(20, 21);
            this.cbDeliverMessage.Name = "cbDeliverMessage";
            this.cbDeliverMessage.RadioGroup = "Delivery";
            this.cbDeliverMessage.Size = new System.Drawing.Size(123, 15);
            this.cbDeliverMessage.TabIndex = 1;
            this.cbDeliverMessage.TabStop = false;
            this.cbDeliverMessage.Tag = "Deliver";
            this.cbDeliverMessage.Text = "Deliver the message";
            this.cbDeliverMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDeliverMessage.CheckedChanged += new System.EventHandler(this.cbDeliveryOption_CheckedChanged);
            //
            //cbAbortDelivery
            //
            this.cbAbortDelivery.AntiAlias = false;
            this.cbAbortDelivery.AutoSize = true;
            this.cbAbortDelivery.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbAbortDelivery.Location = new System.Drawing.Point(20, 483);
            this.cbAbortDelivery.Name = "cbAbortDelivery";
            this.cbAbortDelivery.RadioGroup = "Delivery";
            this.cbAbortDelivery.Size = new System.Drawing.Size(168, 15);
            this.cbAbortDelivery.TabIndex = 26;
            this.cbAbortDelivery.TabStop = false;
            this.cbAbortDelivery.Tag = "Abort";
            this.cbAbortDelivery.Text = "Abort delivery of the message";
            this.cbAbortDelivery.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAbortDelivery.CheckedChanged += new System.EventHandler(this.cbDeliveryOption_CheckedChanged);
            //
            //cbReplyToAddress
            //
            this.cbReplyToAddress.AntiAlias = false;
            this.cbReplyToAddress.AutoSize = true;
            this.cbReplyToAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbReplyToAddress.Location = new System.Drawing.Point(60, 135);
            this.cbReplyToAddress.Name = "cbReplyToAddress";
            this.cbReplyToAddress.RadioGroup = "ReplyTo";
            this.cbReplyToAddress.Size = new System.Drawing.Size(139, 15);
            this.cbReplyToAddress.TabIndex = 8;
            this.cbReplyToAddress.TabStop = false;
            this.cbReplyToAddress.Tag = "SpecifiedAddress";
            this.cbReplyToAddress.Text = "Reply-To email address";
            this.cbReplyToAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbReplyToAddress.CheckedChanged += new System.EventHandler(this.ReplyToOption_CheckedChanged);
            //
            //cbReplyToIsSender
            //
            this.cbReplyToIsSender.AntiAlias = false;
            this.cbReplyToIsSender.AutoSize = true;
            this.cbReplyToIsSender.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbReplyToIsSender.Location = new System.Drawing.Point(60, 111);
            this.cbReplyToIsSender.Name = "cbReplyToIsSender";
            this.cbReplyToIsSender.RadioGroup = "ReplyTo";
            this.cbReplyToIsSender.Size = new System.Drawing.Size(285, 15);
            this.cbReplyToIsSender.TabIndex = 7;
            this.cbReplyToIsSender.TabStop = false;
            this.cbReplyToIsSender.Tag = "IsSender";
            this.cbReplyToIsSender.Text = "Reply-To should be the same as the sender\'s address";
            this.cbReplyToIsSender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbReplyToIsSender.CheckedChanged += new System.EventHandler(this.ReplyToOption_CheckedChanged);
            //
            //cbSenderDomain
            //
            this.cbSenderDomain.AntiAlias = false;
            this.cbSenderDomain.AutoSize = true;
            this.cbSenderDomain.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbSenderDomain.Location = new System.Drawing.Point(60, 87);
            this.cbSenderDomain.Name = "cbSenderDomain";
            this.cbSenderDomain.RadioGroup = "Sender";
            this.cbSenderDomain.Size = new System.Drawing.Size(245, 15);
            this.cbSenderDomain.TabIndex = 4;
            this.cbSenderDomain.TabStop = false;
            this.cbSenderDomain.Tag = "UpdateDomain";
            this.cbSenderDomain.Text = "Change sender\'s email domain to this domain";
            this.cbSenderDomain.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSenderDomain.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            //
            //cbSenderAddress
            //
            this.cbSenderAddress.AntiAlias = false;
            this.cbSenderAddress.AutoSize = true;
            this.cbSenderAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbSenderAddress.Location = new System.Drawing.Point(60, 63);
            this.cbSenderAddress.Name = "cbSenderAddress";
            this.cbSenderAddress.RadioGroup = "Sender";
            this.cbSenderAddress.Size = new System.Drawing.Size(251, 15);
            this.cbSenderAddress.TabIndex = 3;
            this.cbSenderAddress.TabStop = false;
            this.cbSenderAddress.Tag = "SpecifiedAddress";
            this.cbSenderAddress.Text = "Change sender\'s email address to this address";
            this.cbSenderAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSenderAddress.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            //
            //cbModifySender
            //
            this.cbModifySender.AntiAlias = false;
            this.cbModifySender.AutoSize = true;
            this.cbModifySender.Location = new System.Drawing.Point(40, 42);
            this.cbModifySender.Name = "cbModifySender";
            this.cbModifySender.RadioGroup = null;
            this.cbModifySender.Size = new System.Drawing.Size(93, 15);
            this.cbModifySender.TabIndex = 2;
            this.cbModifySender.Text = "Modify Sender";
            this.cbModifySender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbModifySender.CheckedChanged += new System.EventHandler(this.cbModifySender_CheckedChanged);
            //
            //cbSuppressModifyReadReceipts
            //
            this.cbSuppressModifyReadReceipts.AntiAlias = false;
            this.cbSuppressModifyReadReceipts.AutoSize = true;
            this.cbSuppressModifyReadReceipts.Location = new System.Drawing.Point(60, 252);
            this.cbSuppressModifyReadReceipts.Name = "cbSuppressModifyReadReceipts";
            this.cbSuppressModifyReadReceipts.RadioGroup = null;
            this.cbSuppressModifyReadReceipts.Size = new System.Drawing.Size(240, 15);
            this.cbSuppressModifyReadReceipts.TabIndex = 13;
            this.cbSuppressModifyReadReceipts.Text = "Suppress read receipts from these recipients";
            this.cbSuppressModifyReadReceipts.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSuppressModifyReadReceipts.CheckedChanged += new System.EventHandler(this.cbSuppressModifyReadReceipts_CheckedChanged);
            //
            //cbChangeRecipientDomain
            //
            this.cbChangeRecipientDomain.AntiAlias = false;
            this.cbChangeRecipientDomain.AutoSize = true;
            this.cbChangeRecipientDomain.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbChangeRecipientDomain.Location = new System.Drawing.Point(60, 225);
            this.cbChangeRecipientDomain.Name = "cbChangeRecipientDomain";
            this.cbChangeRecipientDomain.RadioGroup = null;
            this.cbChangeRecipientDomain.Size = new System.Drawing.Size(258, 15);
            this.cbChangeRecipientDomain.TabIndex = 12;
            this.cbChangeRecipientDomain.TabStop = false;
            this.cbChangeRecipientDomain.Tag = "UpdateDomain";
            this.cbChangeRecipientDomain.Text = "Change recipient email domain(s) to this domain";
            this.cbChangeRecipientDomain.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbChangeRecipientDomain.CheckedChanged += new System.EventHandler(this.RecipientOption_CheckedChanged);
            //
            //cbRedirectAddress
            //
            this.cbRedirectAddress.AntiAlias = false;
            this.cbRedirectAddress.AutoSize = true;
            this.cbRedirectAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbRedirectAddress.Location = new System.Drawing.Point(60, 201);
            this.cbRedirectAddress.Name = "cbRedirectAddress";
            this.cbRedirectAddress.RadioGroup = null;
            this.cbRedirectAddress.Size = new System.Drawing.Size(234, 15);
            this.cbRedirectAddress.TabIndex = 11;
            this.cbRedirectAddress.TabStop = false;
            this.cbRedirectAddress.Tag = "RedirectToAddress";
            this.cbRedirectAddress.Text = "Redirect all messages to this email address";
            this.cbRedirectAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbRedirectAddress.CheckedChanged += new System.EventHandler(this.RecipientOption_CheckedChanged);
            //
            //cbModifyRecipients
            //
            this.cbModifyRecipients.AntiAlias = false;
            this.cbModifyRecipients.AutoSize = true;
            this.cbModifyRecipients.Location = new System.Drawing.Point(40, 180);
            this.cbModifyRecipients.Name = "cbModifyRecipients";
            this.cbModifyRecipients.RadioGroup = null;
            this.cbModifyRecipients.Size = new System.Drawing.Size(117, 15);
            this.cbModifyRecipients.TabIndex = 10;
            this.cbModifyRecipients.Text = "Modify Recipient(s)";
            this.cbModifyRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbModifyRecipients.CheckedChanged += new System.EventHandler(this.cbModifyRecipients_CheckedChanged);
            //
            //cbSuppressAddReadReceipts
            //
            this.cbSuppressAddReadReceipts.AntiAlias = false;
            this.cbSuppressAddReadReceipts.AutoSize = true;
            this.cbSuppressAddReadReceipts.Location = new System.Drawing.Point(60, 393);
            this.cbSuppressAddReadReceipts.Margin = new System.Windows.Forms.Padding(0);
            this.cbSuppressAddReadReceipts.Name = "cbSuppressAddReadReceipts";
            this.cbSuppressAddReadReceipts.RadioGroup = null;
            this.cbSuppressAddReadReceipts.Size = new System.Drawing.Size(240, 15);
            this.cbSuppressAddReadReceipts.TabIndex = 20;
            this.cbSuppressAddReadReceipts.Text = "Suppress read receipts from these recipients";
            this.cbSuppressAddReadReceipts.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSuppressAddReadReceipts.CheckedChanged += new System.EventHandler(this.cbSuppressAddReadReceipts_CheckedChanged);
            //
            //lblAddBCC
            //
            this.lblAddBCC.AutoSize = true;
            this.lblAddBCC.Location = new System.Drawing.Point(61, 366);
            this.lblAddBCC.Name = "lblAddBCC";
            this.lblAddBCC.Size = new System.Drawing.Size(206, 13);
            this.lblAddBCC.TabIndex = 19;
            this.lblAddBCC.Text = "Add these email addresses to the BCC line";
            //
            //lblAddCC
            //
            this.lblAddCC.AutoSize = true;
            this.lblAddCC.Location = new System.Drawing.Point(61, 342);
            this.lblAddCC.Name = "lblAddCC";
            this.lblAddCC.Size = new System.Drawing.Size(199, 13);
            this.lblAddCC.TabIndex = 18;
            this.lblAddCC.Text = "Add these email addresses to the CC line";
            //
            //lblAddTo
            //
            this.lblAddTo.AutoSize = true;
            this.lblAddTo.Location = new System.Drawing.Point(61, 318);
            this.lblAddTo.Name = "lblAddTo";
            this.lblAddTo.Size = new System.Drawing.Size(198, 13);
            this.lblAddTo.TabIndex = 17;
            this.lblAddTo.Text = "Add these email addresses to the To line";
            //
            //cbAddRecipients
            //
            this.cbAddRecipients.AntiAlias = false;
            this.cbAddRecipients.AutoSize = true;
            this.cbAddRecipients.Location = new System.Drawing.Point(40, 297);
            this.cbAddRecipients.Name = "cbAddRecipients";
            this.cbAddRecipients.RadioGroup = null;
            this.cbAddRecipients.Size = new System.Drawing.Size(104, 15);
            this.cbAddRecipients.TabIndex = 16;
            this.cbAddRecipients.Text = "Add Recipient(s)";
            this.cbAddRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAddRecipients.CheckedChanged += new System.EventHandler(this.cbAddRecipients_CheckedChanged);
            //
            //cbModifySubject
            //
            this.cbModifySubject.AntiAlias = false;
            this.cbModifySubject.AutoSize = true;
            this.cbModifySubject.Location = new System.Drawing.Point(40, 438);
            this.cbModifySubject.Name = "cbModifySubject";
            this.cbModifySubject.RadioGroup = null;
            this.cbModifySubject.Size = new System.Drawing.Size(182, 15);
            this.cbModifySubject.TabIndex = 24;
            this.cbModifySubject.Text = "Replace the subject with this text";
            this.cbModifySubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbModifySubject.CheckedChanged += new System.EventHandler(this.cbModifySubject_CheckedChanged);
            //
            //txtAddBCC
            //
            this.txtAddBCC.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtAddBCC.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddBCC.Location = new System.Drawing.Point(349, 363);
            this.txtAddBCC.Name = "txtAddBCC";
            this.txtAddBCC.Size = new System.Drawing.Size(252, 21);
            this.txtAddBCC.TabIndex = 23;
            this.txtAddBCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddBCC_ContentChange);
            //
            //txtReplyToAddress
            //
            this.txtReplyToAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtReplyToAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtReplyToAddress.Location = new System.Drawing.Point(349, 132);
            this.txtReplyToAddress.Name = "txtReplyToAddress";
            this.txtReplyToAddress.Size = new System.Drawing.Size(252, 21);
            this.txtReplyToAddress.TabIndex = 9;
            this.txtReplyToAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtReplyToAddress_ContentChange);
            //
            //txtChangeRecipientDomain
            //
            this.txtChangeRecipientDomain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtChangeRecipientDomain.BackColor = System.Drawing.SystemColors.Window;
            this.txtChangeRecipientDomain.Location = new System.Drawing.Point(349, 222);
            this.txtChangeRecipientDomain.Name = "txtChangeRecipientDomain";
            this.txtChangeRecipientDomain.Size = new System.Drawing.Size(252, 21);
            this.txtChangeRecipientDomain.TabIndex = 15;
            this.txtChangeRecipientDomain.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageTemplate>.ContentChangeEvent(this.txtChangeRecipientDomain_ContentChange);
            //
            //txtAddCC
            //
            this.txtAddCC.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtAddCC.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddCC.Location = new System.Drawing.Point(349, 339);
            this.txtAddCC.Name = "txtAddCC";
            this.txtAddCC.Size = new System.Drawing.Size(252, 21);
            this.txtAddCC.TabIndex = 22;
            this.txtAddCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddCC_ContentChange);
            //
            //txtSenderDomain
            //
            this.txtSenderDomain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSenderDomain.BackColor = System.Drawing.SystemColors.Window;
            this.txtSenderDomain.Location = new System.Drawing.Point(349, 84);
            this.txtSenderDomain.Name = "txtSenderDomain";
            this.txtSenderDomain.Size = new System.Drawing.Size(252, 21);
            this.txtSenderDomain.TabIndex = 6;
            this.txtSenderDomain.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageTemplate>.ContentChangeEvent(this.txtSenderDomain_ContentChange);
            //
            //txtAddTo
            //
            this.txtAddTo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtAddTo.BackColor = System.Drawing.SystemColors.Window;
            this.txtAddTo.Location = new System.Drawing.Point(349, 315);
            this.txtAddTo.Name = "txtAddTo";
            this.txtAddTo.Size = new System.Drawing.Size(252, 21);
            this.txtAddTo.TabIndex = 21;
            this.txtAddTo.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddTo_ContentChange);
            //
            //txtRedirectAddress
            //
            this.txtRedirectAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtRedirectAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtRedirectAddress.Location = new System.Drawing.Point(349, 198);
            this.txtRedirectAddress.Name = "txtRedirectAddress";
            this.txtRedirectAddress.Size = new System.Drawing.Size(252, 21);
            this.txtRedirectAddress.TabIndex = 14;
            this.txtRedirectAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtRedirectAddress_ContentChange);
            //
            //txtModifySubject
            //
            this.txtModifySubject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtModifySubject.BackColor = System.Drawing.SystemColors.Window;
            this.txtModifySubject.Location = new System.Drawing.Point(349, 435);
            this.txtModifySubject.Name = "txtModifySubject";
            this.txtModifySubject.Size = new System.Drawing.Size(252, 21);
            this.txtModifySubject.TabIndex = 25;
            this.txtModifySubject.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageTemplate>.ContentChangeEvent(this.txtModifySubject_ContentChange);
            //
            //txtSenderAddress
            //
            this.txtSenderAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSenderAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtSenderAddress.Location = new System.Drawing.Point(349, 60);
            this.txtSenderAddress.Name = "txtSenderAddress";
            this.txtSenderAddress.Size = new System.Drawing.Size(252, 21);
            this.txtSenderAddress.TabIndex = 5;
            this.txtSenderAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtSenderAddress_ContentChange);
            //
            //OriginalMessagePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbSuppressAddReadReceipts);
            this.Controls.Add(this.cbSuppressModifyReadReceipts);
            this.Controls.Add(this.txtAddBCC);
            this.Controls.Add(this.txtReplyToAddress);
            this.Controls.Add(this.lblAddBCC);
            this.Controls.Add(this.txtChangeRecipientDomain);
            this.Controls.Add(this.txtAddCC);
            this.Controls.Add(this.txtSenderDomain);
            this.Controls.Add(this.lblAddCC);
            this.Controls.Add(this.cbChangeRecipientDomain);
            this.Controls.Add(this.txtAddTo);
            this.Controls.Add(this.cbReplyToAddress);
            this.Controls.Add(this.lblAddTo);
            this.Controls.Add(this.txtRedirectAddress);
            this.Controls.Add(this.txtModifySubject);
            this.Controls.Add(this.cbRedirectAddress);
            this.Controls.Add(this.cbReplyToIsSender);
            this.Controls.Add(this.cbSenderDomain);
            this.Controls.Add(this.cbModifySubject);
            this.Controls.Add(this.txtSenderAddress);
            this.Controls.Add(this.cbSenderAddress);
            this.Controls.Add(this.cbAddRecipients);
            this.Controls.Add(this.cbModifyRecipients);
            this.Controls.Add(this.cbModifySender);
            this.Controls.Add(this.lblOriginalMessage);
            this.Controls.Add(this.cbDeliverMessage);
            this.Controls.Add(this.cbAbortDelivery);
            this.Name = "OriginalMessagePanel";
            this.Size = new System.Drawing.Size(644, 503);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Melmeto.Common.UI.DotNetBar.LabelX lblOriginalMessage;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbDeliverMessage;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAbortDelivery;
        /// <summary>
        /// Resolver editors hold addresses and get the mail-enabled directory filter in Initialize,
        /// while single-line editors hold domain or subject text.
        /// </summary>
        private AROriginalMessageResolverTemplateEditor txtReplyToAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbReplyToAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbReplyToIsSender;
        private AROriginalMessageSingleLineTemplateEditor txtSenderDomain;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSenderDomain;
        private AROriginalMessageResolverTemplateEditor txtSenderAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSenderAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbModifySender;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSuppressModifyReadReceipts;
        private AROriginalMessageSingleLineTemplateEditor txtChangeRecipientDomain;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbChangeRecipientDomain;
        private AROriginalMessageResolverTemplateEditor txtRedirectAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbRedirectAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbModifyRecipients;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSuppressAddReadReceipts;
        private AROriginalMessageResolverTemplateEditor txtAddBCC;
        private System.Windows.Forms.Label lblAddBCC;
        private AROriginalMessageResolverTemplateEditor txtAddCC;
        private System.Windows.Forms.Label lblAddCC;
        private AROriginalMessageResolverTemplateEditor txtAddTo;
        private System.Windows.Forms.Label lblAddTo;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAddRecipients;
        private AROriginalMessageSingleLineTemplateEditor txtModifySubject;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbModifySubject;
        #endregion

        /// <summary>
        /// Left empty because Initialize creates the controls.
        /// </summary>
        public OriginalMessagePanel()
        {
        }

        /// <summary>
        /// A radio switch raises CheckedChanged on both the cleared button and the newly set one,
        /// so acting only on the checked one keeps the stored option equal to the visible choice.
        /// For example, choosing Abort parses Tag "Abort" into OriginalMessageDeliveryOption.Abort,
        /// and UpdateUI then disables every modification control because cbDeliverMessage is no
        /// longer checked.
        /// </summary>
        private void cbDeliveryOption_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            var cb = (CheckBoxX) sender;
            if (cb.Checked)
            {
                TypedPanelOwner.DeliveryOption = (OriginalMessageDeliveryOption) Enum.Parse(typeof(OriginalMessageDeliveryOption), (string) cb.Tag);
                UpdateUI();
            }
        }

        /// <summary>
        /// This box gates both the sender group and the reply-to group. Its value is stored as
        /// SenderOptions.Enabled, and UpdateUI recomputes both groups.
        /// </summary>
        private void cbModifySender_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            SenderOptions.Enabled = ((CheckBoxX) sender).Checked;
            UpdateUI();
        }

        /// <summary>
        /// Uses the same checked-only pattern as delivery. UpdateUI then keeps only the editor
        /// beside the chosen radio enabled: Tag UpdateDomain enables txtSenderDomain and disables
        /// txtSenderAddress.
        /// </summary>
        private void SenderOption_CheckedChanged(object sender, System.EventArgs e)
        {
            var cb = (CheckBoxX) sender;
            if (cb.Checked)
            {
                SenderOptions.ModifySenderOption = (ModifySenderOption) Enum.Parse(typeof(ModifySenderOption), (string) cb.Tag);
                UpdateUI();
            }
        }

        /// <summary>
        /// Tags IsSender and SpecifiedAddress must match ReplyToOption member names. Only
        /// SpecifiedAddress leaves txtReplyToAddress enabled after UpdateUI.
        /// </summary>
        private void ReplyToOption_CheckedChanged(object sender, System.EventArgs e)
        {
            var cb = (CheckBoxX) sender;
            if (cb.Checked)
            {
                SenderOptions.ReplyToOption = (ReplyToOption) Enum.Parse(typeof(ReplyToOption), (string) cb.Tag);
                UpdateUI();
            }
        }

        /// <summary>
        /// Editor text is copied as it is on every content change, with no checking here. The
        /// domain and reply-to handlers below follow the same pattern.
        /// </summary>
        private void txtSenderAddress_ContentChange(object sender, System.EventArgs e)
        {
            SenderOptions.SenderAddress = ((Control) sender).Text;
        }

        private void txtSenderDomain_ContentChange(object sender, System.EventArgs e)
        {
            SenderOptions.SenderDomain = ((Control) sender).Text;
        }

        private void txtReplyToAddress_ContentChange(object sender, System.EventArgs e)
        {
            SenderOptions.ReplyTo = ((Control) sender).Text;
        }

        /// <summary>
        /// This box gates the redirect and re-domain group and is stored as
        /// RecipientOptions.ModifyRecipients.
        /// </summary>
        private void cbModifyRecipients_CheckedChanged(object sender, System.EventArgs e)
        {
            RecipientOptions.ModifyRecipients = ((CheckBoxX) sender).Checked;
            UpdateUI();
        }

        /// <summary>
        /// Acts only on the checked button, and its Tags RedirectToAddress and UpdateDomain must
        /// match ModifyRecipientOption member names.
        /// </summary>
        private void RecipientOption_CheckedChanged(object sender, System.EventArgs e)
        {
            var cb = (CheckBoxX) sender;
            if (cb.Checked)
            {
                RecipientOptions.ModifyOption = (ModifyRecipientOption) Enum.Parse(typeof(ModifyRecipientOption), (string) cb.Tag);
                UpdateUI();
            }
        }

        private void txtRedirectAddress_ContentChange(object sender, System.EventArgs e)
        {
            RecipientOptions.RedirectAddress = ((Control) sender).Text;
        }

        private void txtChangeRecipientDomain_ContentChange(object sender, System.EventArgs e)
        {
            RecipientOptions.Domain = ((Control) sender).Text;
        }

        /// <summary>
        /// There is no UpdateUI call because this flag gates no other control.
        /// </summary>
        private void cbSuppressModifyReadReceipts_CheckedChanged(object sender, System.EventArgs e)
        {
            RecipientOptions.SuppressModifyRecipientsReadReceipt = ((CheckBoxX) sender).Checked;
        }

        /// <summary>
        /// This box gates the To, CC and BCC editors and their read-receipt box.
        /// </summary>
        private void cbAddRecipients_CheckedChanged(object sender, System.EventArgs e)
        {
            RecipientOptions.AddRecipients = ((CheckBoxX) sender).Checked;
            UpdateUI();
        }

        /// <summary>
        /// The To, CC and BCC texts are copied unchanged into the recipient options.
        /// </summary>
        private void txtAddTo_ContentChange(object sender, System.EventArgs e)
        {
            RecipientOptions.To = ((Control) sender).Text;
        }

        private void txtAddCC_ContentChange(object sender, System.EventArgs e)
        {
            RecipientOptions.CC = ((Control) sender).Text;
        }

        private void txtAddBCC_ContentChange(object sender, System.EventArgs e)
        {
            RecipientOptions.BCC = ((Control) sender).Text;
        }

        /// <summary>
        /// Like the other read-receipt flag, this one gates nothing, so the layout is not
        /// recomputed.
        /// </summary>
        private void cbSuppressAddReadReceipts_CheckedChanged(object sender, System.EventArgs e)
        {
            RecipientOptions.SuppressAddRecipientsReadReceipt = ((CheckBoxX) sender).Checked;
        }

        /// <summary>
        /// This box gates the subject editor and is stored as ContentOptions.Enabled.
        /// </summary>
        private void cbModifySubject_CheckedChanged(object sender, System.EventArgs e)
        {
            ContentOptions.Enabled = ((CheckBoxX) sender).Checked;
            UpdateUI();
        }

        private void txtModifySubject_ContentChange(object sender, System.EventArgs e)
        {
            ContentOptions.Subject = ((Control) sender).Text;
        }

        /// <summary>
        /// Works out enabled state as a cascade read from the checkboxes rather than from the
        /// configuration. Delivery gates each section checkbox, each section checkbox gates its
        /// group, and each radio gates its own editor. For example, with Deliver, Modify Sender and
        /// the sender-domain radio checked, only txtSenderDomain is enabled among the two sender
        /// editors, and txtReplyToAddress stays disabled unless its radio is checked.
        /// </summary>
        private void UpdateUI()
        {
            bool deliverMessage = cbDeliverMessage.Checked;
            cbModifySender.Enabled = deliverMessage;
            bool modifySender = deliverMessage && cbModifySender.Checked;
            // The group setters run first and enable every control in the group, editors included.
            // The next three lines then narrow each editor to its own radio, so reversing the
            // order would leave both sender editors enabled.
            ReplyToEnabled = modifySender;
            SenderPropertiesEnabled = modifySender;
            txtSenderAddress.Enabled = modifySender && cbSenderAddress.Checked;
            txtSenderDomain.Enabled = modifySender && cbSenderDomain.Checked;
            txtReplyToAddress.Enabled = modifySender && cbReplyToAddress.Checked;

            // The recipient section repeats the pattern: the checkbox is gated by delivery, the
            // group by the checkbox and each editor by its radio.
            cbModifyRecipients.Enabled = deliverMessage;
            bool modifyRecipients = deliverMessage && cbModifyRecipients.Checked;
            ModifyRecipientsEnabled = modifyRecipients;
            txtRedirectAddress.Enabled = modifyRecipients && cbRedirectAddress.Checked;
            txtChangeRecipientDomain.Enabled = modifyRecipients && cbChangeRecipientDomain.Checked;
            
            // The add-recipient editors follow the group flag alone, because no radio chooses
            // between them.
            cbAddRecipients.Enabled = deliverMessage;
            bool add = deliverMessage && cbAddRecipients.Checked;
            AddRecipientsEnabled = add;

            cbModifySubject.Enabled = deliverMessage;
            txtModifySubject.Enabled = deliverMessage && cbModifySubject.Checked;
        }

        /// <summary>
        /// Pushes the stored sender options into the controls. For ModifySenderOption.Unknown no
        /// radio is set, so a radio checked earlier stays checked.
        /// </summary>
        private void UpdateSenderFromConfiguration()
        {
            cbModifySender.Checked = SenderOptions.Enabled;
            switch (SenderOptions.ModifySenderOption)
            {
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifySenderOption.SpecifiedAddress:
                    cbSenderAddress.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifySenderOption.UpdateDomain:
                    cbSenderDomain.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifySenderOption.Unknown:
                    break;
            }
            txtSenderAddress.Text = SenderOptions.SenderAddress;
            txtSenderDomain.Text = SenderOptions.SenderDomain;
            switch (SenderOptions.ReplyToOption)
            {
                case Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption.IsSender:
                    cbReplyToIsSender.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption.SpecifiedAddress:
                    cbReplyToAddress.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption.Unknown:
                    break;
            }
            txtReplyToAddress.Text = SenderOptions.ReplyTo;
        }

        /// <summary>
        /// Does the same for recipient modification. Unknown leaves the redirect and re-domain
        /// radios as they were.
        /// </summary>
        private void UpdateModifyRecipientsFromConfiguration()
        {
            cbModifyRecipients.Checked = RecipientOptions.ModifyRecipients;
            switch (RecipientOptions.ModifyOption)
            {
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifyRecipientOption.RedirectToAddress:
                    cbRedirectAddress.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifyRecipientOption.UpdateDomain:
                    cbChangeRecipientDomain.Checked = true;
                    break;
                case Melmeto.Capabilities.MailRules.AutoResponders.ModifyRecipientOption.Unknown:
                    break;
            }
            txtRedirectAddress.Text = RecipientOptions.RedirectAddress;
            txtChangeRecipientDomain.Text = RecipientOptions.Domain;
            cbSuppressModifyReadReceipts.Checked = RecipientOptions.SuppressModifyRecipientsReadReceipt;
        }

        /// <summary>
        /// The add-recipient settings have no option enum, so only the flags and texts are copied.
        /// </summary>
        private void UpdateAddRecipientsFromConfiguration()
        {
            cbAddRecipients.Checked = RecipientOptions.AddRecipients;
            txtAddTo.Text = RecipientOptions.To;
            txtAddCC.Text = RecipientOptions.CC;
            txtAddBCC.Text = RecipientOptions.BCC;
            cbSuppressAddReadReceipts.Checked = RecipientOptions.SuppressAddRecipientsReadReceipt;
        }

        /// <summary>
        /// Shows the subject flag and text.
        /// </summary>
        private void UpdateModifyContentFromConfiguration()
        {
            cbModifySubject.Checked = ContentOptions.Enabled;
            txtModifySubject.Text = ContentOptions.Subject;
        }

        /// <summary>
        /// Returns null while the panel has no Owner. The cast throws InvalidCastException if the
        /// owner's configuration is of another type.
        /// </summary>
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                return Owner == null ? null : (AutoResponderCapabilityConfiguration) Owner.Configuration;
            }
        }

        /// <summary>
        /// Each accessor in this chain starts again from Owner, so if the owner's configuration
        /// changes, the handlers write into the new options without any re-binding.
        /// </summary>
        private OriginalMessageOptions TypedPanelOwner
        {
            get
            {
                return TypedConfiguration == null ? null : TypedConfiguration.OriginalMessageOptions;
            }
        }

        private OriginalMessageSenderOptions SenderOptions
        {
            get
            {
                return TypedPanelOwner == null ? null : TypedPanelOwner.SenderOption;
            }
        }

        private OriginalMessageRecipientOptions RecipientOptions
        {
            get
            {
                return TypedConfiguration == null ? null : TypedConfiguration.OriginalMessageOptions.RecipientOption;
            }
        }

        private OriginalMessageContentOptions ContentOptions
        {
            get
            {
                return TypedConfiguration == null ? null : TypedConfiguration.OriginalMessageOptions.ContentOption;
            }
        }

        /// <summary>
        /// Builds a new array on each access. The order matters only to the getter below, which
        /// reports the first control's Enabled as the state of the whole group.
        /// </summary>
        private IEnumerable<Control> SenderProperties
        {
            get
            {
                return new Control[] {cbSenderAddress, cbSenderDomain, txtSenderAddress, txtSenderDomain};
            }
        }

        /// <summary>
        /// Reads back only cbSenderAddress. After UpdateUI narrows an editor, the getter still
        /// reports the group flag and not the state of that editor.
        /// </summary>
        private bool SenderPropertiesEnabled
        {
            get
            {
                return SenderProperties.First().Enabled;
            }
            set 
            {
                foreach (Control c in SenderProperties)
                {
                    c.Enabled = value;
                }
            }
        }

        private IEnumerable<Control> ReplyToProperties
        {
            get
            {
                return new Control[] {cbReplyToAddress, cbReplyToIsSender, txtReplyToAddress};
            }
        }

        private bool ReplyToEnabled
        {
            get
            {
                return ReplyToProperties.First().Enabled;
            }
            set 
            {
                foreach (Control c in ReplyToProperties)
                {
                    c.Enabled = value;
                }
            }
        }

        /// <summary>
        /// cbSuppressModifyReadReceipts belongs to this group, so it is disabled whenever Modify
        /// Recipient(s) is off, while its stored value stays as it was.
        /// </summary>
        private IEnumerable<Control> ModifyRecipientsProperties
        {
            get
            {
                return new Control[] {cbRedirectAddress, cbChangeRecipientDomain, txtRedirectAddress, txtChangeRecipientDomain, cbSuppressModifyReadReceipts};
            }
        }

        private bool ModifyRecipientsEnabled
        {
            get
            {
                return ModifyRecipientsProperties.First().Enabled;
            }
            set 
            {
                foreach (Control c in ModifyRecipientsProperties)
                {
                    c.Enabled = value;
                }
            }
        }

        /// <summary>
        /// The labels are included so they grey out together with their editors.
        /// </summary>
        private IEnumerable<Control> AddRecipientsProperties
        {
            get
            {
                return new Control[] {lblAddTo, lblAddCC, lblAddBCC, txtAddTo, txtAddCC, txtAddBCC, cbSuppressAddReadReceipts};
            }
        }

        private bool AddRecipientsEnabled
        {
            get
            {
                return AddRecipientsProperties.First().Enabled;
            }
            set 
            {
                foreach (Control c in AddRecipientsProperties)
                {
                    c.Enabled = value;
                }
            }
        }

        public override string TabCaption
        {
            get
            {
                return "Original Message";
            }
        }

        public override Icon Icon
        {
            get
            {
                return Resources.Icons.OriginalMessage;
            }
        }

        /// <summary>
        /// Returns the OriginalMessageOptions, or null when there is no Owner.
        /// </summary>
        public override PolicyProcessingEngine.PPEObject PanelOwner
        {
            get
            {
                return TypedPanelOwner;
            }
        }

        /// <summary>
        /// InitializeComponent has to run first, because every later line uses the controls. Only
        /// the six address editors get the mail-enabled directory filter. The final UpdateUI sets
        /// the starting state: with cbDeliverMessage still unchecked, every gate and editor below
        /// it is disabled.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();

            base.Initialize();

            lblOriginalMessage.Image = IconLibrary.ToSmallBitmap(Resources.Icons.OriginalMessage);
            txtReplyToAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtSenderAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtRedirectAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddTo.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtAddBCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

            // Initialise property changed support
            PropertyControlMap.Add("OriginalMessageSenderOptions.SenderAddress", txtSenderAddress);
            // Each key joins an option class name and a property name with a dot and maps them to
            // the editor that shows that property. Only text editors are registered, and
            // checkboxes are not.
            PropertyControlMap.Add("OriginalMessageSenderOptions.SenderDomain", txtSenderDomain);
            PropertyControlMap.Add("OriginalMessageSenderOptions.ReplyTo", txtReplyToAddress);

            PropertyControlMap.Add("OriginalMessageRecipientOptions.RedirectAddress", txtRedirectAddress);
            PropertyControlMap.Add("OriginalMessageRecipientOptions.Domain", txtChangeRecipientDomain);

            PropertyControlMap.Add("OriginalMessageContentOptions.Subject", txtModifySubject);
            
            UpdateUI();
        }

        /// <summary>
        /// Expects an Owner with a configuration, because o is used without a null check. A
        /// delivery value other than Deliver or Abort leaves both radios as they were. The sections
        /// are then filled in order: sender, modified recipients, added recipients and subject.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            OriginalMessageOptions o = TypedPanelOwner;
            switch (o.DeliveryOption)
            {
                case OriginalMessageDeliveryOption.Deliver:
                    cbDeliverMessage.Checked = true;
                    break;
                case OriginalMessageDeliveryOption.Abort:
                    cbAbortDelivery.Checked = true;
                    break;
            }

            UpdateSenderFromConfiguration();

            UpdateModifyRecipientsFromConfiguration();

            UpdateAddRecipientsFromConfiguration();

            UpdateModifyContentFromConfiguration();
        }

        /// <summary>
        /// components is released only when disposing is true and it is non-null, and the base
        /// class is called afterwards in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
