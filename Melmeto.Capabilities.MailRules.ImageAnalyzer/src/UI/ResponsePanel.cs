/*
 * Edits the sender-notification part of the policy configuration, on a console tab or wizard page.
 * Initialize builds the controls, limits both address editors to mail-enabled directory entries
 * and registers the MailSender check box in PropertyControlMap. UIFromConfiguration then copies
 * the stored Notifications values into the controls. After that, each control's change handler
 * writes its value straight back into the Notifications object taken from Owner.Configuration.
 * CheckEnabling turns every notification field on or off to follow the MailSender flag.
 */
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors.Lightweight_Editors;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.DirectoryServices;
using System;
using System.Windows.Forms;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
	/// <seealso cref="Melmeto.Console.Elements.PagePanel{Melmeto.PolicyProcessingEngine.Policy}" />
	public class ResponsePanel : PagePanel<Policy>
	{
		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbSendSender;
		private System.Windows.Forms.Label lblSenderSubject;
		private System.Windows.Forms.Label lblSenderCc;
		private System.Windows.Forms.Label lblSenderFrom;
		private System.Windows.Forms.Label lblSenderBody;
		/// <summary>
		/// Edits the notification subject and is bound to MailSenderSubject, not to a sender
		/// address.
		/// </summary>
		private IASingleLineTemplateEditor txtSubjectFrom;
		private IASingleLineCorrespondentEditor drSenderCc;
		private IASingleLineCorrespondentEditor drSenderFrom;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbAttachOriginal;
		private IATemplateEditor txtBody;

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponsePanel"/> class.
		/// </summary>
		public ResponsePanel()
			: base()
		{
		}

		/// <summary>
		/// Gets the notification settings.
		/// </summary>
		private Notifications Notifications { get { return (Owner.Configuration as Configuration).Notifications; } }

		/// <summary>
		/// Gets the tab caption.
		/// </summary>
		public override string TabCaption
		{
			get { return "Notifications"; }
		}
		/// <summary>
		/// Gets the tab icon.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get
			{
				return Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources.Icons.Battery;
			}
		}
		/// <summary>
		/// Gets the owner object of the panel.
		/// </summary>
		public override PPEObject PanelOwner
		{
			get { return Notifications; }
		}

		/// <summary>
		/// Gets the title that a wizard panel is to use
		/// </summary>
		public override string WizardTitle
		{
			get
			{
				return "Notifications";
			}
		}

		/// <summary>
		/// Gets the description that a wizard panel is to use. Can be an empty or null string.
		/// </summary>
		public override string WizardDescription
		{
			get { return "Choose how you want the parties involved to be notified that a message containing suspect images has been detected"; }
		}

		/// <summary>
		/// This method is invoked when a wizard or tab page is being initialized. At this point
		/// all panel objects are available, but file I/O has not been done yet so that configurations
		/// are not yet loaded.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();

			// This must come after InitializeComponent, because the editors do not exist before it
			// runs.
			this.drSenderFrom.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
			this.drSenderCc.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

			// Only the MailSender check box is registered in the base class's PropertyControlMap;
			// the address, subject, body and attach controls are not.
			InitializePropertyMap();
		}

		public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
		{

			// Setting Checked to a new value raises cbSendSender_CheckedChanged. That handler
			// writes the same value back to MailSender and runs CheckEnabling before the remaining
			// fields are loaded.
			cbSendSender.Checked = Notifications.MailSender;
			this.drSenderFrom.Text = Notifications.MailSenderFrom;
			this.drSenderCc.Text = Notifications.MailSenderCc;

			this.txtSubjectFrom.Text = Notifications.MailSenderSubject;

			// The body goes through the same helper that CheckEnabling and the template-change
			// handler use, so all three read MailSenderText in one way.
			UpdateSenderNotificationBody();
			cbAttachOriginal.Checked = Notifications.MailSenderAttach;

			// Runs last, so the enabled state matches the loaded flag even when Checked did not
			// change and its handler never fired.
			CheckEnabling();
		}

		private void InitializePropertyMap()
		{
			PropertyControlMap[Notifications.PropertyNames.MailSender] = cbSendSender;
		}

		private void CheckEnabling()
		{
			// The wait cursor covers the template creation and body refresh, and it is restored
			// when the using block ends.
			using (new WaitCursor())
			{
				if (cbSendSender.Checked)
				{
					// When notification is on, a sender template is created if needed before the
					// body editor is reloaded from MailSenderText, so the editor shows that
					// template's text.
					Notifications.EnsureSenderTemplateExists();
					UpdateSenderNotificationBody();
				}

				// Enabled state follows Notifications.MailSender, not the check box. The two agree
				// because cbSendSender_CheckedChanged writes the flag before it calls this method.
				lblSenderSubject.Enabled = Notifications.MailSender;
				lblSenderCc.Enabled = Notifications.MailSender;
				lblSenderFrom.Enabled = Notifications.MailSender;
				lblSenderBody.Enabled = Notifications.MailSender;
				// The text colour of the attach check box is set by hand to gray or window text,
				// to match its enabled state.
				cbAttachOriginal.TextColor = Notifications.MailSender ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
				cbAttachOriginal.Enabled = Notifications.MailSender;

				this.txtSubjectFrom.Enabled = Notifications.MailSender;
				this.drSenderCc.Enabled = Notifications.MailSender;
				this.drSenderFrom.Enabled = Notifications.MailSender;
				txtBody.Enabled = Notifications.MailSender;
			}
		}

		private void UpdateSenderNotificationBody()
		{
			txtBody.Text = Notifications.MailSenderText;
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbSendSender control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbSendSender_CheckedChanged(object sender, EventArgs e)
		{
			// The flag must be written first, because CheckEnabling reads Notifications.MailSender
			// and not the check box.
			Notifications.MailSender = cbSendSender.Checked;

			CheckEnabling();
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbAttachOriginal control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbAttachOriginal_CheckedChanged(object sender, EventArgs e)
		{
			Notifications.MailSenderAttach = cbAttachOriginal.Checked;
		}

		/// <summary>
		/// Handles the TextChanged event of the txtSubjectFrom control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtSubjectFrom_TextChanged(object sender, EventArgs e)
		{
			Notifications.MailSenderSubject = this.txtSubjectFrom.Text;
		}

		/// <summary>
		/// Handles the PPEObjectContentChanged event of the MailSenderTemplate control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void MailSenderTemplate_PPEObjectContentChanged(object sender, EventArgs args)
		{
			UpdateSenderNotificationBody();
		}

		/// <summary>
		/// Each editor handler stores its full current text straight into Notifications on every
		/// content change, so the configuration always holds what is on screen.
		/// </summary>
		private void txtBody_ContentChange(object sender, EventArgs args)
		{
			Notifications.MailSenderText = txtBody.Text;
		}

		private void drSenderFrom_ContentChange(object sender, EventArgs args)
		{
			Notifications.MailSenderFrom = this.drSenderFrom.Text;
		}

		private void drSenderCc_ContentChange(object sender, EventArgs args)
		{
			Notifications.MailSenderCc = this.drSenderCc.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The component container is released only on an explicit dispose, not during
			// finalization, and the base panel is disposed in both cases.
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
			this.cbSendSender = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.lblSenderSubject = new System.Windows.Forms.Label();
			this.lblSenderCc = new System.Windows.Forms.Label();
			this.lblSenderFrom = new System.Windows.Forms.Label();
			this.lblSenderBody = new System.Windows.Forms.Label();
			this.txtSubjectFrom = new IASingleLineTemplateEditor();
			this.drSenderCc = new IASingleLineCorrespondentEditor();
			this.drSenderFrom = new IASingleLineCorrespondentEditor();
			this.cbAttachOriginal = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.txtBody = new IATemplateEditor();
			this.SuspendLayout();
			// 
			// cbSendSender
			// 
			this.cbSendSender.AntiAlias = false;
			this.cbSendSender.AutoSize = true;
			this.cbSendSender.Location = new System.Drawing.Point(0, 0);
			this.cbSendSender.Name = "cbSendSender";
			this.cbSendSender.Size = new System.Drawing.Size(227, 15);
			this.cbSendSender.TabIndex = 1;
			this.cbSendSender.Text = "Send the following message to the sender";
			this.cbSendSender.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbSendSender.CheckedChanged += new System.EventHandler(this.cbSendSender_CheckedChanged);
			// 
			// lblSenderSubject
			// 
			this.lblSenderSubject.AutoSize = true;
			this.lblSenderSubject.Location = new System.Drawing.Point(32, 71);
			this.lblSenderSubject.Name = "lblSenderSubject";
			this.lblSenderSubject.Size = new System.Drawing.Size(46, 13);
			this.lblSenderSubject.TabIndex = 6;
			this.lblSenderSubject.Text = "Subject:";
			// 
			// lblSenderCc
			// 
			this.lblSenderCc.AutoSize = true;
			this.lblSenderCc.Location = new System.Drawing.Point(32, 47);
			this.lblSenderCc.Name = "lblSenderCc";
			this.lblSenderCc.Size = new System.Drawing.Size(23, 13);
			this.lblSenderCc.TabIndex = 4;
			this.lblSenderCc.Text = "Cc:";
			// 
			// lblSenderFrom
			// 
			this.lblSenderFrom.AutoSize = true;
			this.lblSenderFrom.Location = new System.Drawing.Point(32, 24);
			this.lblSenderFrom.Name = "lblSenderFrom";
			this.lblSenderFrom.Size = new System.Drawing.Size(33, 13);
			this.lblSenderFrom.TabIndex = 2;
			this.lblSenderFrom.Text = "From:";
			// 
			// lblSenderBody
			// 
			this.lblSenderBody.AutoSize = true;
			this.lblSenderBody.Location = new System.Drawing.Point(32, 95);
			this.lblSenderBody.Name = "lblSenderBody";
			this.lblSenderBody.Size = new System.Drawing.Size(34, 13);
			this.lblSenderBody.TabIndex = 8;
			this.lblSenderBody.Text = "Body:";
			// 
			// txtSubjectFrom
			// 
			this.txtSubjectFrom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSubjectFrom.BackColor = System.Drawing.SystemColors.Window;
			this.txtSubjectFrom.Location = new System.Drawing.Point(84, 68);
			this.txtSubjectFrom.Name = "txtSubjectFrom";
			this.txtSubjectFrom.Size = new System.Drawing.Size(399, 21);
			this.txtSubjectFrom.TabIndex = 7;
			this.txtSubjectFrom.ContentChange += new LightweightEditorBase<IATemplate>.ContentChangeEvent(this.txtSubjectFrom_TextChanged);
			// 
			// drSenderCc
			// 
			this.drSenderCc.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.drSenderCc.BackColor = System.Drawing.SystemColors.Window;
			this.drSenderCc.Location = new System.Drawing.Point(84, 44);
			this.drSenderCc.Name = "drSenderCc";
			this.drSenderCc.Size = new System.Drawing.Size(399, 21);
			this.drSenderCc.TabIndex = 5;
			this.drSenderCc.ContentChange += new LightweightEditorBase<IACorrespondentTemplate>.ContentChangeEvent(this.drSenderCc_ContentChange);
			// 
			// drSenderFrom
			// 
			this.drSenderFrom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.drSenderFrom.BackColor = System.Drawing.SystemColors.Window;
			this.drSenderFrom.Location = new System.Drawing.Point(84, 21);
			this.drSenderFrom.Name = "drSenderFrom";
			this.drSenderFrom.Size = new System.Drawing.Size(399, 21);
			this.drSenderFrom.TabIndex = 3;
			this.drSenderFrom.ContentChange += new LightweightEditorBase<IACorrespondentTemplate>.ContentChangeEvent(this.drSenderFrom_ContentChange);
			// 
			// cbAttachOriginal
			// 
			this.cbAttachOriginal.AntiAlias = false;
			this.cbAttachOriginal.AutoSize = true;
			this.cbAttachOriginal.Location = new System.Drawing.Point(84, 224);
			this.cbAttachOriginal.Name = "cbAttachOriginal";
			this.cbAttachOriginal.Size = new System.Drawing.Size(205, 15);
			this.cbAttachOriginal.TabIndex = 10;
			this.cbAttachOriginal.Text = "Attach a copy of the original message";
			this.cbAttachOriginal.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAttachOriginal.CheckedChanged += new System.EventHandler(this.cbAttachOriginal_CheckedChanged);
			// 
			// txtBody
			// 
			this.txtBody.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtBody.Location = new System.Drawing.Point(84, 94);
			this.txtBody.Name = "txtBody";
			this.txtBody.Size = new System.Drawing.Size(399, 118);
			this.txtBody.TabIndex = 46;
			this.txtBody.ContentChange += new LightweightEditorBase<IATemplate>.ContentChangeEvent(this.txtBody_ContentChange);
			// 
			// ResponsePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtBody);
			this.Controls.Add(this.drSenderFrom);
			this.Controls.Add(this.drSenderCc);
			this.Controls.Add(this.txtSubjectFrom);
			this.Controls.Add(this.lblSenderBody);
			this.Controls.Add(this.lblSenderFrom);
			this.Controls.Add(this.lblSenderCc);
			this.Controls.Add(this.lblSenderSubject);
			this.Controls.Add(this.cbAttachOriginal);
			this.Controls.Add(this.cbSendSender);
			this.Name = "ResponsePanel";
			this.Size = new System.Drawing.Size(501, 265);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
