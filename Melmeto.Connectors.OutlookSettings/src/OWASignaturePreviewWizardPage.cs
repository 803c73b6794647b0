/*
 * A wizard page that shows how a named signature will be deployed to Outlook Web Access, by
 * hosting an OWASignaturePreviewPanel below the page title and description. The public constructor
 * builds the controls first, then sets the page text and hands the name to the panel, whose
 * SignatureName setter reads the signature files and fills the visible preview tab.
 */
namespace Melmeto.Connectors.OutlookSettings
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Melmeto.Common.UI.Wizard;

	/// <summary>
	/// Summary description for OWASignaturePreviewWizardPage.
	/// </summary>
	public class OWASignaturePreviewWizardPage : WizardPage
	{
		#region properties

		private System.ComponentModel.IContainer components;
		private OWASignaturePreviewPanel _signaturePreviewPanel;

		#endregion

		#region public members

		public OWASignaturePreviewWizardPage(string signatureName)
		{
			InitializeComponent();
			this.Description =
				string.Format("The signature '{0}' will be deployed as shown below to the selected user's Outlook Web Access account", signatureName);
			this.Title = "Outlook Web Access Signature Preview";
			// Must come after InitializeComponent, which creates the panel; the setter reads the
			// .txt file at once, so a missing file makes this constructor throw.
			this._signaturePreviewPanel.SignatureName = signatureName;
		}

		#endregion

		/// <summary>
		/// Leaves the panel's SignatureName unset, so its preview strings stay empty and the
		/// description shows a fixed placeholder name.
		/// </summary>
		protected OWASignaturePreviewWizardPage()
		{
			InitializeComponent();
			this.Description =
				"The signature '<SBA>' will be deployed as shown below to the selected user";
			this.Title = "Outlook Web Access Signature Preview";
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._signaturePreviewPanel = new OWASignaturePreviewPanel();
			this.SuspendLayout();
			// 
			// _signaturePreviewPanel
			// 
			this._signaturePreviewPanel.Location = new System.Drawing.Point(4, 49);
			this._signaturePreviewPanel.Name = "_signaturePreviewPanel";
			this._signaturePreviewPanel.Size = new System.Drawing.Size(452, 365);
			this._signaturePreviewPanel.TabIndex = 22;
			// 
			// OWASignaturePreviewWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._signaturePreviewPanel);
			this.Name = "OWASignaturePreviewWizardPage";
			this.Controls.SetChildIndex(this._signaturePreviewPanel, 0);
			this.Controls.SetChildIndex(this.pageTitle, 0);
			this.Controls.SetChildIndex(this.pageDescription, 0);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}
}
