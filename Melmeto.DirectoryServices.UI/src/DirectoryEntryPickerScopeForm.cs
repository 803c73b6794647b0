/*
 * Lets the user choose between searching the whole forest and searching one organizational unit,
 * and exposes the choice as SearchRoot, where null means the forest. On load the form remembers
 * the incoming root and checks the matching radio. The radio handlers enable or disable the OU box
 * and Browse button, and swap SearchRoot between null and the remembered root. Browse replaces the
 * root with the entry chosen in an OU picker.
 */
using System;
using Melmeto.Common.UI;
using System.Windows.Forms;

namespace Melmeto.DirectoryServices.UI
{
	public partial class DirectoryEntryPickerScopeForm : MelmetoForm
	{
		private LocalDirectoryEntry searchRoot = null;
		/// <summary>
		/// Captured in Load. Checking the OU radio restores this value, not any root picked later
		/// through Browse.
		/// </summary>
		private LocalDirectoryEntry oldSearchRoot;

		internal LocalDirectoryEntry SearchRoot
		{
			get
			{
				return searchRoot;
			}
			// Also refreshes textOU, so it needs InitializeComponent to have run first.
			set
			{
				searchRoot = value;
				if (searchRoot == null)
				{
					textOU.Text = "";
				}
				else
				{
					LocalDirectoryEntryPresentation lpresentation;

					lpresentation = new LocalDirectoryEntryPresentation(SearchRoot);
					textOU.Text = lpresentation.Name;
				}
			}
		}

		private System.Windows.Forms.Label labelRadio;
		private Melmeto.Common.UI.MelmetoCheckBoxX radioForest;
		private Melmeto.Common.UI.MelmetoCheckBoxX radioOU;
		private System.Windows.Forms.Label label2;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX textOU;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnBrowse;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnOK;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnCancel;

		public DirectoryEntryPickerScopeForm()
		{
			InitializeComponent();
		}

		#region Private methods

		#region CheckEnabling
		/// <summary>
		/// If neither radio is checked, both controls keep their current state.
		/// </summary>
		private void CheckEnabling()
		{
			if (radioForest.Checked)
			{
				textOU.Enabled = false;
				btnBrowse.Enabled = false;
			}

			if (radioOU.Checked)
			{
				textOU.Enabled = true;
				btnBrowse.Enabled = true;
			}
		}
		#endregion
		#endregion

		#region Event handlers
		#region Windows Form Designer generated event handlers
		#region Events
		private void DirectoryEntryPickerScopeForm_Load(object sender, EventArgs e)
		{
			oldSearchRoot = SearchRoot;

			// Setting Checked raises CheckedChanged, which applies enabling and reassigns
			// SearchRoot.
			if (SearchRoot != null)
				radioOU.Checked = true;
			else
				radioForest.Checked = true;
		}
		#endregion

		#region Buttons
		#region Radios
		private void radioForest_CheckedChanged(object sender, EventArgs e)
		{
			CheckEnabling();

			if (radioForest.Checked)
				SearchRoot = null;
		}

		private void radioOU_CheckedChanged(object sender, EventArgs e)
		{
			CheckEnabling();

			if (radioOU.Checked)
			{
				SearchRoot = oldSearchRoot;
			}

		}
		#endregion
		#region btnBrowse

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (OUPickerForm ouPicker = new OUPickerForm())
			{
				ouPicker.Location = this.Location;
				ouPicker.StartPosition = FormStartPosition.CenterParent;

                // Cancel or close leaves SearchRoot unchanged.
                if (DialogResult.OK == ouPicker.ShowDialog())
                {
                	SearchRoot = ouPicker.SelectedDirectoryEntry;
                }
			}
		}
		#endregion
		#endregion
		#endregion
		#endregion
	}
}
