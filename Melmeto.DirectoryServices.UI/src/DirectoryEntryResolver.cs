/*
 * Makes a text box with a custom button into a directory entry field. The constructor hands the
 * box to a DirectoryEntryResolution, which then handles searching, underlining and autocompletion,
 * and the button opens that helper's picker dialog.
 */
#region

using System.ComponentModel;

using Melmeto.Common.UI.DotNetBar.Controls;

#endregion

// ReSharper disable once CheckNamespace
namespace Melmeto.DirectoryServices.UI
{
	public class DirectoryEntryResolver : TextBoxX
	{
		public DirectoryEntryResolver()
		{
			Border.Class = "TextBoxBorder";
			ButtonCustom.Visible = true;
            ButtonCustom.Text = string.Empty;
			ButtonCustomClick += DirectoryEntryResolver_BrowseClicked;
			// Puts the solid underline on the bottom row.
			_directoryEntryResolution.Borderless = true;

			// The TextBox setter hooks this box's events and subclasses its handle.
			DirectoryEntryResolution.TextBox = this;
		}

        [Browsable(false)]
		public DirectoryEntryResolution DirectoryEntryResolution
		{
			get
			{
				return _directoryEntryResolution;
			}
		}

		DirectoryEntryResolution _directoryEntryResolution = new DirectoryEntryResolution();

		void DirectoryEntryResolver_BrowseClicked(object sender, System.EventArgs e)
		{
			DirectoryEntryResolution.Browse();
		}

		/// <summary>
		/// Whether the browse button (which lets the user pick from another scope) is hidden.
		/// </summary>
		public bool DisableScope
		{
			get { return !ButtonCustom.Visible; }
			set { ButtonCustom.Visible = !value; }
		}

		public virtual void ClearUI()
		{
			// A null SelectedItem sets None, which also empties the text.
			_directoryEntryResolution.SelectedItem = null;
			Clear();
		}
	}
}
