namespace Melmeto.DirectoryServices
{
	using System;

	/// <summary>
	/// Carries the entry that was added to or removed from a LocalDirectoryEntrySet. The entry is
	/// fixed when the args are built.
	/// </summary>
	public class DirectoryEntrySetChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Represents the DirectoryEntry associated with the event.
		/// This is set when the EventArgs are constructed, and cannot
		/// be modified.
		/// </summary>
		private readonly LocalDirectoryEntry lde;

		/// <summary>
		/// Constructs the event args with the DirectoryEntry associated with the event.
		/// </summary>
		/// <param name="newLde"></param>
		public DirectoryEntrySetChangeEventArgs( LocalDirectoryEntry newLde )
		{
			lde = newLde;
		}

		/// <summary>
		/// Gets the LocalDirectoryEntry associated with the event.
		/// </summary>
		public LocalDirectoryEntry LDE
		{
			get{ return lde; }
		}
	}
}
