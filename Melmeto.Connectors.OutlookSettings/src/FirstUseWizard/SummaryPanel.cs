/*
 * Own class, written from its caller (Wizard): the last page of the first-use wizard. It is handed the
 * connector settings as it is entered and shows where signatures will be deployed; LaunchConsole asks
 * whether the console opens after Finish.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Connectors.OutlookSettings.FirstUseWizard
{
	public class SummaryPanel : FinishWizardPage
	{
		private readonly Label summaryLabel = new Label { Location = new Point( 0, 58 ), Size = new Size( 452, 60 ), Name = "summaryLabel" };
		private readonly CheckBox launchConsoleCheckBox = new CheckBox { Checked = true, Location = new Point( 3, 124 ), Size = new Size( 300, 23 ), Name = "launchConsoleCheckBox", Text = "Launch the Signature Manager console" };
		private Settings settings;

		public SummaryPanel()
		{
			Controls.Add( summaryLabel );
			Controls.Add( launchConsoleCheckBox );
			Controls.SetChildIndex( summaryLabel, 0 );
			Controls.SetChildIndex( launchConsoleCheckBox, 0 );
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Settings Settings
		{
			get { return settings; }
			set
			{
				settings = value;
				summaryLabel.Text = value == null ? string.Empty : string.Format(
					"Signatures will be deployed to the folder {0}. Click Finish to save the configuration.", value.OSUCDeploymentFolder );
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool LaunchConsole
		{
			get { return launchConsoleCheckBox.Checked; }
		}
	}
}
