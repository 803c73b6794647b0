using System;
using System.IO;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>
	/// The base of every file of the file system abstraction: its size and its data streams.
	/// </summary>
	public abstract class AbstractFile : FileSystemItem
	{
		protected AbstractFile()
		{
		}

		protected abstract long DoSize { get; }

		protected abstract Stream DoOpenRead( FileSystemEventsSession session, FileShare share );

		protected abstract Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite, FileShare share );

		/// <summary>Gets the size of the file's data, in bytes.</summary>
		public long Size
		{
			get
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { return DoSize; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		/// <summary>Gets the extension of the file's name, with its dot.</summary>
		public string Extension
		{
			get { return Path.GetExtension( this.Name ); }
		}

		public Stream OpenRead()
		{
			return OpenRead( FileSystemEvents.Empty, null, FileShare.Read );
		}

		public Stream OpenRead( FileShare share )
		{
			return OpenRead( FileSystemEvents.Empty, null, share );
		}

		public Stream OpenRead( FileSystemEvents events, object userData )
		{
			return OpenRead( events, userData, FileShare.Read );
		}

		public Stream OpenRead( FileSystemEvents events, object userData, FileShare share )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( !this.Exists )
				throw new ItemDoesNotExistException( this );

			try
			{
				FileSystemEventsSession session = events.CreateSession( this, userData );
				session.CurrentItem = this;
				return DoOpenRead( session, share );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
		}

		public Stream OpenWrite( bool overwrite )
		{
			return OpenWrite( FileSystemEvents.Empty, null, overwrite, FileShare.None );
		}

		public Stream OpenWrite( bool overwrite, FileShare share )
		{
			return OpenWrite( FileSystemEvents.Empty, null, overwrite, share );
		}

		public Stream OpenWrite( FileSystemEvents events, object userData, bool overwrite )
		{
			return OpenWrite( events, userData, overwrite, FileShare.None );
		}

		/// <summary>
		/// Opens the file for writing; a file that does not exist yet is created first. With
		/// overwrite, the data written replaces the old data, else it is appended.
		/// </summary>
		public Stream OpenWrite( FileSystemEvents events, object userData, bool overwrite, FileShare share )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );

			if( !this.Exists )
				Create( events, userData );

			try
			{
				FileSystemEventsSession session = events.CreateSession( this, userData );
				session.CurrentItem = this;
				return DoOpenWrite( session, overwrite, share );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
		}
	}
}
