namespace Melmeto.DirectoryServices
{
	using System;

	/// <summary>
	/// Raised once per entry found during a search. A handler can set CancelSearch so that no
	/// further DirectoryEntryFound events are raised.
	/// </summary>
	public class DirectoryEntryFoundEventArgs : EventArgs
	{
		/// <summary>
		/// Represents the DirectoryEntry associated with the event.
		/// This is set when the EventArgs are constructed, and cannot
		/// be modified.
		/// </summary>
		private readonly LocalDirectoryEntry lde;

		/// <summary>
		/// Enables the event handler to set whether or not the event should
		/// be cancelled and any future DirectoryEntryFound events halted.
		/// </summary>
		private bool cancelSearch;

		/// <summary>
		/// Constructs the event args with the DirectoryEntry associated with the event.
		/// </summary>
		/// <param name="newLde"></param>
		public DirectoryEntryFoundEventArgs(LocalDirectoryEntry newLde)
		{
			lde = newLde;
			// A search goes on by default. Only a handler that sets CancelSearch to true stops it.
			cancelSearch = false;
		}

		/// <summary>
		/// Gets the LocalDirectoryEntry associated with the event.
		/// </summary>
		public LocalDirectoryEntry LDE
		{
			get { return lde; }
		}

		/// <summary>
		/// Gets or sets whether the search should be cancelled after the handler for the event returns.
		/// </summary>
		public bool CancelSearch
		{
			get { return cancelSearch; }
			set { cancelSearch = value; }
		}

	}

}
