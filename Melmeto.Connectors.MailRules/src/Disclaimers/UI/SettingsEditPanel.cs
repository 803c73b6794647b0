/*
 * Shows and edits the disclaimer settings for reply separators and for which header identifies the
 * sender. UIFromConfiguration fills the list and radio buttons from Settings, and
 * ConfigurationFromUI writes them back. Add, edit, delete and radio changes also write to Settings
 * at once rather than waiting for ConfigurationFromUI. UpdateUI keeps the Edit and Delete buttons
 * in step with the list selection, and those buttons' Enabled state also guards the edit and
 * delete actions.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
	public partial class SettingsEditPanel : Melmeto.Console.Elements.PagePanel< Melmeto.PolicyProcessingEngine.Capability >
	{
		#region Properties...

		/// <summary>
		/// Uses an "as" cast, so this is null when the owner's settings are of another type.
		/// </summary>
		private Disclaimers.Settings Settings
		{
			get { return Owner.Settings as Disclaimers.Settings; }
		}

		public override string TabCaption
		{
			get { return "Settings"; }
		}

		public override Icon Icon
		{
			get { return Settings.Resources.PreferencesPolicyIcon; }
		}

		public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
		{
			get { return Settings; }
		}

		#endregion

		#region Public Methods...

		/// <summary>
		/// InitializeComponent must run first, because the lines after it use the designer-created
		/// controls.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();

			replySeparatorLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap( MailRules.Resources.Icons.Separator );
            useSenderAsFromLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(MailRules.Resources.Icons.ReplyToSender);

            // Links the ReplySeparator property to the list's host panel.
            PropertyControlMap[Settings.PropertyNames.ReplySeparator] = listHostPanel;
		}

		public override void UIFromConfiguration( Melmeto.Console.UpdateHint hint )
		{
			LoadReplySeparators();
		    LoadUseSenderAsFromSetting();
		}

		#region Reply Separators...

		/// <summary>
		/// Rebuilds the list from Settings and selects the first entry, if any, so that Edit and
		/// Delete start enabled.
		/// </summary>
		private void LoadReplySeparators()
		{
			replySeparatorList.BeginUpdate();
			replySeparatorList.SelectedIndices.Clear();
			replySeparatorList.Items.Clear();

			StringCollection replySeparators = Settings.ReplySeparator;
			foreach( string separator  in replySeparators)
			{
				replySeparatorList.Items.Add( separator );
			}

			if( replySeparatorList.Items.Count > 0 )
			{
				replySeparatorList.SelectedIndices.Add( 0 );
			}

			replySeparatorList.EndUpdate();

			UpdateUI();
		}

		#endregion

		public override void ConfigurationFromUI()
		{
			SaveReplySeparators();
		    SaveUseSenderAsFromSetting();
		}

		private void replySeparatorList_SelectedIndexChanged( object sender, EventArgs e )
		{
			UpdateUI();
		}

		private void replySeparatorList_KeyDown( object sender, KeyEventArgs e )
		{
			switch( e.KeyCode )
			{
				case Keys.Insert:
					break;
				case Keys.Delete:
					break;
			}
		}

		private void buttonEdit_Click( object sender, EventArgs e )
		{
			EditSelectedSeparator();
		}

		private void buttonAdd_Click( object sender, EventArgs e )
		{
			AddNewReplySeparator();
		}

		private void buttonDelete_Click( object sender, EventArgs e )
		{
			DeleteSelectedSeparator();
		}

		/// <summary>
		/// With nothing selected, a double-click adds a new separator instead of editing one.
		/// </summary>
		private void replySeparatorList_MouseDoubleClick( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			if( replySeparatorList.SelectedItems.Count == 0 )
			{
				AddNewReplySeparator();
				return;
			}

			EditSelectedSeparator();
		}

		#endregion

		#region Private Methods...

		/// <summary>
		/// Copies the list items, in display order, into a new collection and assigns that
		/// collection to Settings.
		/// </summary>
		private void SaveReplySeparators()
		{
			StringCollection replySeparatorValues = new StringCollection();

			foreach( string listItem in replySeparatorList.Items )
			{
				replySeparatorValues.Add( listItem );
			}

			Settings.ReplySeparator = replySeparatorValues;
		}

	    private void SaveUseSenderAsFromSetting()
	    {
	        Settings.UseSenderAsFrom = rbUseSenderAsFrom.Checked;
	    }

        /// <summary>
        /// Display which radio button for sender identification it is selected in options screen
        /// </summary>
        private void LoadUseSenderAsFromSetting()
	    {
            rbUseSenderAsFrom.Checked = Settings.UseSenderAsFrom;
            rbDontUseSenderAsFrom.Checked = rbUseSenderAsFrom.Checked == false;
	    }

	    /// <summary>
	    /// Both radio buttons use this handler, so any change is saved at once.
	    /// </summary>
	    private void rbUseSenderAsFrom_CheckValueChanged( object sender, EventArgs e )
	    {
	        SaveUseSenderAsFromSetting();
	    }

		private void UpdateUI()
		{
			// Edit needs exactly one selected item, while Delete needs at least one; for example,
			// with three selected, only Delete is enabled.
			buttonEdit.Enabled = ( replySeparatorList.SelectedIndices.Count == 1 );
			buttonDelete.Enabled = ( replySeparatorList.SelectedIndices.Count > 0 );
		}

		private void AddNewReplySeparator()
		{
			ShowEditForm( string.Empty );
			UpdateUI();
		}

		private void EditSelectedSeparator()
		{
			// Checking Enabled stops a double-click from editing when several items are selected.
			if( buttonEdit.Enabled )
			{
				ShowEditForm( replySeparatorList.SelectedItem.ToString() );
				UpdateUI();
			}
		}

		private void DeleteSelectedSeparator()
		{
			if( ( buttonDelete.Enabled ) && ( MessageBox.Show( "Do you really want to delete selected reply separator(s)?", "Please confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes ) )
			{
				bool noItemsRemoved = false;

				replySeparatorList.BeginUpdate();

				// Each pass removes the first selected index. Removal shifts later items up, and
				// they stay selected; for example, with items 1 and 3 selected, item 1 goes first,
				// then the old item 3, now at index 2, goes next. The loop ends when no selection
				// remains.
				while( !noItemsRemoved )
				{
					noItemsRemoved = true;

					if( replySeparatorList.SelectedIndices.Count > 0 )
					{
						replySeparatorList.Items.RemoveAt( replySeparatorList.SelectedIndices[ 0 ] );
						noItemsRemoved = false;
					}
				}

				replySeparatorList.EndUpdate();

				SaveReplySeparators();

				UpdateUI();
			}
		}

		/// <summary>
		/// An empty valueToEdit opens the form for a new entry. Input that is cancelled, or that is
		/// blank after trimming, changes nothing and is not saved.
		/// </summary>
		private void ShowEditForm( string valueToEdit )
		{
			using( ReplySeparatorEditForm replySeparatorEditForm = new ReplySeparatorEditForm() )
			{
				replySeparatorEditForm.ReplySeparator = valueToEdit;

				if( replySeparatorEditForm.ShowDialog() == DialogResult.OK )
				{
					string editedValue = replySeparatorEditForm.ReplySeparator;

					// Make sure the edited value is trimmed
					editedValue = editedValue.Trim();

					if( string.IsNullOrEmpty( editedValue ) )
					{
						return;
					}

					// Check if the value already exists in the list, and if so select it
					int existingValueIndex = replySeparatorList.Items.IndexOf( editedValue );
					// If the trimmed value is already in the list, that entry is selected and
					// scrolled to instead of adding a duplicate. This also covers an edit that
					// left the value unchanged.
					if( existingValueIndex >= 0 )
					{
						replySeparatorList.BeginUpdate();
						replySeparatorList.SelectedIndices.Clear();
						replySeparatorList.SelectedIndices.Add( existingValueIndex );
						replySeparatorList.TopIndex = existingValueIndex;
						replySeparatorList.EndUpdate();
					}
					else
					{
						int currentIndex = replySeparatorList.Items.IndexOf( valueToEdit );
						// When the original value is found, it is replaced in place and keeps its
						// position. Otherwise, as when adding, the new value is appended, selected
						// and scrolled into view.
						if( currentIndex >= 0 )
						{
							replySeparatorList.Items[ currentIndex ] = editedValue;
						}
						else
						{
							int indexOfAddedItem = replySeparatorList.Items.Add( editedValue );

							replySeparatorList.BeginUpdate();
							replySeparatorList.SelectedIndices.Clear();
							replySeparatorList.SelectedIndices.Add( indexOfAddedItem );
							replySeparatorList.TopIndex = indexOfAddedItem;
							replySeparatorList.EndUpdate();
						}
					}

					// Each accepted edit is written to Settings right away.
					SaveReplySeparators();
				}
			}
		}

		#endregion
	}
}
