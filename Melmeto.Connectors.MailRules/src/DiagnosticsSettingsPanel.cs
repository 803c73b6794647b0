/*
 * Binds a DiagnosticsOptions object to a checkbox and five text boxes on a settings page.
 * UIFromConfiguration copies the object's values into the controls, and each change handler writes
 * its control's value straight back into whatever PanelOwner returns. With ClonePanelOwner set,
 * that object is a copy of the connector settings' options, made on first use; ConfigurationFromUI
 * copies it onto the live options and drops it. Without ClonePanelOwner, edits land on the live
 * options at once. The recipients box has a button that opens a directory picker and appends the
 * chosen mail addresses to its semicolon-separated list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

using C = Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules
{
	public class DiagnosticsSettingsPanel : PagePanel<Melmeto.PolicyProcessingEngine.Connector>
	{
		/// <summary>
		/// Working copy used while ClonePanelOwner is true; created on the first PanelOwner access
		/// and reset to null by ConfigurationFromUI so the next access copies fresh settings.
		/// </summary>
		private PPEObject m_PanelOwnerClone = null;

		private System.ComponentModel.IContainer components = null;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX chkDiagnosticsEnabled;
		private System.Windows.Forms.Panel pnlDiagnosticsSettings;
		private Melmeto.Common.UI.DotNetBar.LabelX lblDiagnosticsRecipients;
		private Melmeto.Common.UI.DotNetBar.LabelX lblMatchSubject;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtMatchSubject;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtMatchRecipients;
		private Melmeto.Common.UI.DotNetBar.LabelX lblMatchRecipients;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtAttachmentExtension;
		private Melmeto.Common.UI.DotNetBar.LabelX lblAttachmentExtension;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtMatchSender;
		private Melmeto.Common.UI.DotNetBar.LabelX lblMatchSender;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtDiagnosticRecipients;

		public DiagnosticsSettingsPanel()
		{
		}

		/// <summary>
		/// Stores the flag, then refreshes the enabled state of the settings group; this also runs
		/// when UIFromConfiguration assigns Checked a different value.
		/// </summary>
		private void chkDiagnosticsEnabled_CheckedChanged(object sender, EventArgs e)
		{
			TypedPanelOwner.Enabled = chkDiagnosticsEnabled.Checked;
			UpdateUI();
		}

		/// <summary>
		/// Each text handler writes on every change, so the owner always holds the box's current
		/// text, including an empty string.
		/// </summary>
		private void txtMatchSubject_TextChanged(object sender, EventArgs e)
		{
			TypedPanelOwner.MatchSubject = txtMatchSubject.Text;
		}

		private void txtMatchRecipients_TextChanged(object sender, EventArgs e)
		{
			TypedPanelOwner.MatchRecipients = txtMatchRecipients.Text;
		}

		private void txtAttachmentExtension_TextChanged(object sender, EventArgs e)
		{
			TypedPanelOwner.AttachmentExtension = txtAttachmentExtension.Text;
		}
		
		private void txtMatchSender_TextChanged(object sender, EventArgs e)
		{
			TypedPanelOwner.MatchSender = txtMatchSender.Text;
		}

		private void txtDiagnosticRecipients_TextChanged( object sender, EventArgs e )
		{
			TypedPanelOwner.DiagnosticRecipients = txtDiagnosticRecipients.Text;
		}

		/// <summary>
		/// Handlers go through this cast, so they need Owner to be set; with no Owner, PanelOwner
		/// is null and member access on it throws.
		/// </summary>
		private DiagnosticsOptions TypedPanelOwner
		{
			get { return ( DiagnosticsOptions )PanelOwner; }
		}

		public bool ClonePanelOwner { get; set; }
		public override string TabCaption { get { return C.Strings.captionDiagnostics; } }
		public override System.Drawing.Icon Icon { get { return C.Icons.Diagnostics; } }

		/// <summary>
		/// Returns null without an Owner; otherwise either the cached clone, created once through
		/// the ?? assignment, or the live DiagnosticsOptions from the owner's Settings.
		/// </summary>
		public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
		{
			get
			{
				PPEObject result = null;
				if ( Owner != null )
				{
					if ( ClonePanelOwner )
						result = m_PanelOwnerClone ?? ( m_PanelOwnerClone = InternalClonePanelOwner() );
					else
						result = ( ( Settings )Owner.Settings ).DiagnosticsOptions;
				};
				return result;
			}
		}

		/// <summary>
		/// InitializeComponent must run first because it creates the controls registered in
		/// PropertyControlMap; UpdateUI then disables the group while the checkbox is still
		/// unchecked.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();

			PropertyControlMap.Add( DiagnosticsOptions.PropertyNames.Enabled, chkDiagnosticsEnabled );
			PropertyControlMap.Add( DiagnosticsOptions.PropertyNames.AttachmentExtension, txtAttachmentExtension );
			PropertyControlMap.Add( DiagnosticsOptions.PropertyNames.DiagnosticRecipients, txtDiagnosticRecipients );

			UpdateUI();
		}

		private void UpdateUI()
		{
			pnlDiagnosticsSettings.Enabled = chkDiagnosticsEnabled.Checked;
		}

		/// <summary>
		/// Modified is cleared so the fresh copy does not count as edited until a handler changes
		/// it.
		/// </summary>
		private PPEObject InternalClonePanelOwner()
		{
			PPEObject result = ( PPEObject )( ( Settings )Owner.Settings ).DiagnosticsOptions.Clone();
			result.Modified = false;
			return result;
		}

		/// <summary>
		/// Assigning the controls raises their change handlers, which write the same values back
		/// into the options object.
		/// </summary>
		public override void UIFromConfiguration( Melmeto.Console.UpdateHint hint )
		{
			DiagnosticsOptions settings = TypedPanelOwner;

			chkDiagnosticsEnabled.Checked = settings.Enabled;
			txtMatchRecipients.Text = settings.MatchRecipients;
			txtMatchSubject.Text = settings.MatchSubject;
			txtMatchSender.Text = settings.MatchSender;
			txtAttachmentExtension.Text = settings.AttachmentExtension;
			txtDiagnosticRecipients.Text = settings.DiagnosticRecipients;
		}

		/// <summary>
		/// Does nothing when no clone exists, since edits already went to the live options; the
		/// clone is dropped after copying so later edits start from the committed values.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			if ( m_PanelOwnerClone != null )
			{
				m_PanelOwnerClone.CopyPropsTo( ( ( Settings )Owner.Settings ).DiagnosticsOptions );
				m_PanelOwnerClone = null;
			}
		}

		/// <summary>
		/// On Cancel the text comes back unchanged. On OK, existing entries are kept and picked
		/// addresses appended without removing duplicates: "a@x; b@y;" plus a picked c@z gives
		/// "a@x; b@y; c@z".
		/// </summary>
		private string BrowseForPeople( string currentText )
		{
			string result = currentText;
			using ( DirectoryEntryPickerForm picker = new DirectoryEntryPickerForm() )
			{
				DirectoryEntryPicker entryPicker = picker.PickerPanel.DirectoryEntryPicker;

				entryPicker.MultiSelect = true;
				entryPicker.Filter = StandardQueries.MailEnabled;
				entryPicker.RequiredProperties = LocalDirectoryEntryPresentation.RequiredProperties;

				if ( picker.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK )
				{
					IList<string> mails = ConvertToList( currentText, ";" );

					foreach ( LocalDirectoryEntry user in picker.SelectedItems )
					{
						mails.Add( user.Mail );
					};
					result = string.Join( "; ", mails.ToArray() );
				}
			}
			return result;
		}

		/// <summary>
		/// Null or empty text gives an empty list; pieces are trimmed and blank ones dropped, so "
		/// a ; ;b" with ";" gives ["a", "b"].
		/// </summary>
		private static IList<string> ConvertToList( string text, string separator )
		{
			List<string> items = new List<string>();
			if ( !string.IsNullOrEmpty( text ) )
			{
				string[] atoms = text.Split( new string[] { separator }, StringSplitOptions.RemoveEmptyEntries );
				string value;
				foreach ( string atom in atoms )
				{
					value = atom.Trim();
					if ( !string.IsNullOrEmpty( value ) )
						items.Add( value );
				}
			}
			return items;
		}

		/// <summary>
		/// Setting Text raises TextChanged, which stores the merged list in DiagnosticRecipients;
		/// the caret is then moved to the end.
		/// </summary>
		private void txtDiagnosticRecipients_ButtonCustomClick( object sender, EventArgs e )
		{
			TextBoxX control = ( TextBoxX )sender;
			control.Text = BrowseForPeople( control.Text );
			control.SelectionStart = control.Text.Length;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Lays out the checkbox above a panel of label and text box pairs; the tab order runs
		/// recipients, extension, sender, recipients match, then subject.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkDiagnosticsEnabled = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.pnlDiagnosticsSettings = new System.Windows.Forms.Panel();
			this.txtDiagnosticRecipients = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.txtMatchSender = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.lblMatchSender = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.txtAttachmentExtension = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.lblAttachmentExtension = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.txtMatchRecipients = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.lblMatchRecipients = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.txtMatchSubject = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.lblMatchSubject = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.lblDiagnosticsRecipients = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.pnlDiagnosticsSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkDiagnosticsEnabled
			// 
			this.chkDiagnosticsEnabled.AutoSize = true;
			this.chkDiagnosticsEnabled.Location = new System.Drawing.Point( 19, 6 );
			this.chkDiagnosticsEnabled.Name = "chkDiagnosticsEnabled";
			this.chkDiagnosticsEnabled.Size = new System.Drawing.Size( 117, 15 );
			this.chkDiagnosticsEnabled.TabIndex = 0;
			this.chkDiagnosticsEnabled.Text = "Enable Diagnostics";
			this.chkDiagnosticsEnabled.TextColor = System.Drawing.SystemColors.WindowText;
			this.chkDiagnosticsEnabled.CheckedChanged += new System.EventHandler( this.chkDiagnosticsEnabled_CheckedChanged );
			// 
			// pnlDiagnosticsSettings
			// 
			this.pnlDiagnosticsSettings.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
				| System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.pnlDiagnosticsSettings.Controls.Add( this.txtDiagnosticRecipients );
			this.pnlDiagnosticsSettings.Controls.Add( this.txtMatchSender );
			this.pnlDiagnosticsSettings.Controls.Add( this.lblMatchSender );
			this.pnlDiagnosticsSettings.Controls.Add( this.txtAttachmentExtension );
			this.pnlDiagnosticsSettings.Controls.Add( this.lblAttachmentExtension );
			this.pnlDiagnosticsSettings.Controls.Add( this.txtMatchRecipients );
			this.pnlDiagnosticsSettings.Controls.Add( this.lblMatchRecipients );
			this.pnlDiagnosticsSettings.Controls.Add( this.txtMatchSubject );
			this.pnlDiagnosticsSettings.Controls.Add( this.lblMatchSubject );
			this.pnlDiagnosticsSettings.Controls.Add( this.lblDiagnosticsRecipients );
			this.pnlDiagnosticsSettings.Location = new System.Drawing.Point( 39, 28 );
			this.pnlDiagnosticsSettings.Name = "pnlDiagnosticsSettings";
			this.pnlDiagnosticsSettings.Size = new System.Drawing.Size( 598, 134 );
			this.pnlDiagnosticsSettings.TabIndex = 1;
			// 
			// txtDiagnosticRecipients
			// 
			this.txtDiagnosticRecipients.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtDiagnosticRecipients.Border.Class = "TextBoxBorder";
			this.txtDiagnosticRecipients.ButtonCustom.Visible = true;
			this.txtDiagnosticRecipients.Location = new System.Drawing.Point( 173, 4 );
			this.txtDiagnosticRecipients.Name = "txtDiagnosticRecipients";
			this.txtDiagnosticRecipients.Size = new System.Drawing.Size( 397, 20 );
			this.txtDiagnosticRecipients.TabIndex = 1;
			this.txtDiagnosticRecipients.ButtonCustomClick += new System.EventHandler( this.txtDiagnosticRecipients_ButtonCustomClick );
			this.txtDiagnosticRecipients.TextChanged += new System.EventHandler( this.txtDiagnosticRecipients_TextChanged );
			// 
			// txtMatchSender
			// 
			this.txtMatchSender.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtMatchSender.Border.Class = "TextBoxBorder";
			this.txtMatchSender.Location = new System.Drawing.Point( 173, 56 );
			this.txtMatchSender.Name = "txtMatchSender";
			this.txtMatchSender.Size = new System.Drawing.Size( 397, 20 );
			this.txtMatchSender.TabIndex = 5;
			this.txtMatchSender.TextChanged += new System.EventHandler( this.txtMatchSender_TextChanged );
			// 
			// lblMatchSender
			// 
			this.lblMatchSender.AutoSize = true;
			this.lblMatchSender.Location = new System.Drawing.Point( 4, 57 );
			this.lblMatchSender.Name = "lblMatchSender";
			this.lblMatchSender.Size = new System.Drawing.Size( 71, 15 );
			this.lblMatchSender.TabIndex = 4;
			this.lblMatchSender.Text = "Match Sender";
			// 
			// txtAttachmentExtension
			// 
			this.txtAttachmentExtension.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtAttachmentExtension.Border.Class = "TextBoxBorder";
			this.txtAttachmentExtension.Location = new System.Drawing.Point( 173, 30 );
			this.txtAttachmentExtension.Name = "txtAttachmentExtension";
			this.txtAttachmentExtension.Size = new System.Drawing.Size( 397, 20 );
			this.txtAttachmentExtension.TabIndex = 3;
			this.txtAttachmentExtension.TextChanged += new System.EventHandler( this.txtAttachmentExtension_TextChanged );
			// 
			// lblAttachmentExtension
			// 
			this.lblAttachmentExtension.AutoSize = true;
			this.lblAttachmentExtension.Location = new System.Drawing.Point( 4, 31 );
			this.lblAttachmentExtension.Name = "lblAttachmentExtension";
			this.lblAttachmentExtension.Size = new System.Drawing.Size( 109, 15 );
			this.lblAttachmentExtension.TabIndex = 2;
			this.lblAttachmentExtension.Text = "Attachment Extension";
			// 
			// txtMatchRecipients
			// 
			this.txtMatchRecipients.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtMatchRecipients.Border.Class = "TextBoxBorder";
			this.txtMatchRecipients.Location = new System.Drawing.Point( 173, 82 );
			this.txtMatchRecipients.Name = "txtMatchRecipients";
			this.txtMatchRecipients.Size = new System.Drawing.Size( 397, 20 );
			this.txtMatchRecipients.TabIndex = 7;
			this.txtMatchRecipients.TextChanged += new System.EventHandler( this.txtMatchRecipients_TextChanged );
			// 
			// lblMatchRecipients
			// 
			this.lblMatchRecipients.AutoSize = true;
			this.lblMatchRecipients.Location = new System.Drawing.Point( 4, 83 );
			this.lblMatchRecipients.Name = "lblMatchRecipients";
			this.lblMatchRecipients.Size = new System.Drawing.Size( 87, 15 );
			this.lblMatchRecipients.TabIndex = 6;
			this.lblMatchRecipients.Text = "Match Recipients";
			// 
			// txtMatchSubject
			// 
			this.txtMatchSubject.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtMatchSubject.Border.Class = "TextBoxBorder";
			this.txtMatchSubject.Location = new System.Drawing.Point( 173, 108 );
			this.txtMatchSubject.Name = "txtMatchSubject";
			this.txtMatchSubject.Size = new System.Drawing.Size( 397, 20 );
			this.txtMatchSubject.TabIndex = 9;
			this.txtMatchSubject.TextChanged += new System.EventHandler( this.txtMatchSubject_TextChanged );
			// 
			// lblMatchSubject
			// 
			this.lblMatchSubject.AutoSize = true;
			this.lblMatchSubject.Location = new System.Drawing.Point( 4, 109 );
			this.lblMatchSubject.Name = "lblMatchSubject";
			this.lblMatchSubject.Size = new System.Drawing.Size( 72, 15 );
			this.lblMatchSubject.TabIndex = 8;
			this.lblMatchSubject.Text = "Match Subject";
			// 
			// lblDiagnosticsRecipients
			// 
			this.lblDiagnosticsRecipients.AutoSize = true;
			this.lblDiagnosticsRecipients.Location = new System.Drawing.Point( 4, 4 );
			this.lblDiagnosticsRecipients.Name = "lblDiagnosticsRecipients";
			this.lblDiagnosticsRecipients.Size = new System.Drawing.Size( 108, 15 );
			this.lblDiagnosticsRecipients.TabIndex = 0;
			this.lblDiagnosticsRecipients.Text = "Diagnostic Recipients";
			// 
			// DiagnosticsSettingsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.pnlDiagnosticsSettings );
			this.Controls.Add( this.chkDiagnosticsEnabled );
			this.Name = "DiagnosticsSettingsPanel";
			this.Size = new System.Drawing.Size( 640, 165 );
			this.pnlDiagnosticsSettings.ResumeLayout( false );
			this.pnlDiagnosticsSettings.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
