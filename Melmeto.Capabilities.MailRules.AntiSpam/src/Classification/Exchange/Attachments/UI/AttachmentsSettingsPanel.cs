/*
 * Settings panel for the attachment filter that reuses the general settings layout and adds a
 * fixed notice label.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI
{
	public class AttachmentsSettingsPanel : GeneralSettingsPanel
	{
		private IContainer components;
		private Label featureUnavailableLabel;

		public AttachmentsSettingsPanel()
		{
			InitializeComponent();
		}

		public override void UIFromConfiguration( UpdateHint hint )
		{
			base.UIFromConfiguration( hint );
			// Runs after the base update, so it overrides whatever enabled state the base set. All
			// five controls follow the owning filter's TransportAgent.IsValid, and Owner must be
			// an AttachmentFilter or the cast throws.
			generalLabel.Enabled = cbEnabled.Enabled
				= messageDirectionLabel.Enabled
				= cbEnableExternalMailFlow.Enabled
				= cbEnableInternalMailFlow.Enabled
				= ( ( AttachmentFilter ) Owner ).TransportAgent.IsValid;
		}

		protected override void EnabledEditorChanged()
		{
			base.EnabledEditorChanged();

			// Shown on every change of the enabled editor, whether the feature was turned on or
			// off.
			MessageBox.Show( "The Microsoft Exchange Transport service will need to be restarted for this feature to take effect.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.featureUnavailableLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// featureUnavailableLabel
			// 
			this.featureUnavailableLabel.Location = new System.Drawing.Point( 26, 55 );
			this.featureUnavailableLabel.Name = "featureUnavailableLabel";
			this.featureUnavailableLabel.Size = new System.Drawing.Size( 402, 34 );
			this.featureUnavailableLabel.TabIndex = 5;
			this.featureUnavailableLabel.Text = "This feature is only available when Melmeto Anti-spam is installed on a server " +
				"where the Edge Transport server role is also installed.";
			// 
			// AttachmentsSettingsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.featureUnavailableLabel );
			this.Name = "AttachmentsSettingsPanel";
			this.Size = new System.Drawing.Size( 688, 407 );
			this.ResumeLayout( false );

		}
	}
}
