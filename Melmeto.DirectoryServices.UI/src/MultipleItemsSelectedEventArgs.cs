/*
 * Carries the entries picked in a multi-select Browse to MultipleItemsSelected handlers.
 */
#region

using System;
using System.Windows.Forms;

#endregion

namespace Melmeto.DirectoryServices.UI
{
	public class MultipleItemsSelectedEventArgs : EventArgs
	{
		public MultipleItemsSelectedEventArgs(LocalDirectoryEntrySet selectedSet)
		{
			_selectedSet = selectedSet;
		}

		public LocalDirectoryEntrySet SelectedSet
		{
			get
			{
				return _selectedSet;
			}
		}

		readonly LocalDirectoryEntrySet _selectedSet;
	}
}
