namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Melmeto.Common.UI.DotNetBar;
	using Melmeto.Common.UI.Editors;

	/// <summary>
	/// Summary description for OWASignaturePreviewPanel.
	/// </summary>
	public class OWASignaturePreviewPanel : SignaturePreviewPanel
	{
		private IContainer components;

		public OWASignaturePreviewPanel()
		{
			InitializeComponent();

			// Hides the Rich Text tab, the second tab, because OWA previews come with no RTF
			// content.
			this.tabs.Tabs[1].Visible = false;
		}

		/// <summary>
		/// OWA previews have no .rtf file, so none is read.
		/// </summary>
		protected override bool IncludeRTF
		{
			get
			{
				return false;
			}
		}

		public override string Folder
		{
			get
			{
				// get location of signatures folder
				// and calculate path to test signature file
				string appDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				// Same layout as the base folder, but under the OWA subfolder.
				return string.Format(@"{0}\Melmeto Ltd\Test Signatures\OWA", appDataPath);
			}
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		#endregion
	}
}
