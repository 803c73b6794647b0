/*
 * Adapts a file handler of a memory drive to the AbstractFile contract by forwarding each Do
 * member to the MemoryFileHandler held in m_handler, so every MemoryFile built over one handler
 * sees the same name, attributes, dates, size and content. The parent and the root are wrapped in
 * a new MemoryFolder on each access. Opening for write, creation and deletion check existence and
 * the read-only attribute before calling the handler, and identity is decided by the handler
 * reference.
 */
using System;
using System.IO;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>A file kept in memory by a <see cref="MemoryFileHandler"/>.</summary>
	public class MemoryFile : AbstractFile
	{
		/// <summary>
		/// Holds all of the file's state; IsSameAs compares this reference.
		/// </summary>
		private MemoryFileHandler m_handler;

		/// <summary>Creates a file with a unique name in a new memory drive of its own.</summary>
		public MemoryFile()
		{
			// Each call builds its own MemoryRootHandler, so the file's drive is not one looked up
			// by name through GetRoot.
			m_handler = new MemoryRootHandler().GetFile();
		}

		/// <summary>Creates (the handle of) a file of a memory drive, by its full name.</summary>
		public MemoryFile( string rootName, string fullPath )
		{
			if( rootName == null )
				throw new ArgumentNullException( "rootName" );
			if( fullPath == null )
				throw new ArgumentNullException( "fullPath" );

			// Paths written with either separator reach GetFile in the same form.
			fullPath = fullPath.Replace( Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar );
			m_handler = MemoryRootHandler.GetRoot( rootName ).GetFile( fullPath );
		}

		internal MemoryFile( MemoryFileHandler handler )
		{
			m_handler = handler;
		}

		protected override string DoName
		{
			get { return m_handler.Name; }
			set { m_handler.Name = value; }
		}

		protected override string DoFullName
		{
			get { return m_handler.FullName; }
		}

		protected override FileAttributes DoAttributes
		{
			get { return m_handler.Attributes; }
			set { m_handler.Attributes = value; }
		}

		protected override DateTime DoCreationDateTime
		{
			get { return m_handler.CreationDateTime; }
			set { m_handler.CreationDateTime = value; }
		}

		protected override DateTime DoLastWriteDateTime
		{
			get { return m_handler.LastWriteDateTime; }
			set { m_handler.LastWriteDateTime = value; }
		}

		protected override DateTime DoLastAccessDateTime
		{
			get { return m_handler.LastAccessDateTime; }
			set { m_handler.LastAccessDateTime = value; }
		}

		protected override AbstractFolder DoParentFolder
		{
			// Each get returns a distinct MemoryFolder object over the handler's parent, so two
			// reads are never the same reference.
			get { return new MemoryFolder( m_handler.Parent ); }
		}

		protected override AbstractFolder DoRootFolder
		{
			get { return new MemoryFolder( m_handler.Root ); }
		}

		protected override bool DoExists
		{
			get { return m_handler.Exists; }
		}

		protected override IBatchUpdateable BatchUpdateable
		{
			// The file offers no batch-update object.
			get { return null; }
		}

		protected override long DoSize
		{
			get { return m_handler.Size; }
		}

		protected override Stream DoOpenRead( FileSystemEventsSession session, FileShare share )
		{
			return m_handler.OpenRead( share );
		}

		protected override Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite, FileShare share )
		{
			// The read-only attribute is tested before the handler opens anything, so a read-only
			// file raises ItemIsReadOnlyException and no stream is created.
			if( ( m_handler.Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
				throw new ItemIsReadOnlyException( this );
			return m_handler.OpenWrite( overwrite, share );
		}

		protected internal override void DoCreate( FileSystemEventsSession session )
		{
			// Creating a file that already exists throws ItemAlreadyExistsException instead of
			// reaching the handler.
			if( m_handler.Exists )
				throw new ItemAlreadyExistsException( this );
			m_handler.Create();
		}

		protected internal override void DoDelete( FileSystemEventsSession session )
		{
			// A missing file is reported first; the read-only test only runs for a file that
			// exists.
			if( !m_handler.Exists )
				throw new ItemDoesNotExistException( this );
			if( ( m_handler.Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
				throw new ItemIsReadOnlyException( this );
			m_handler.Delete();
		}

		/// <summary>
		/// Nothing is cached here: every property is read from the handler on each access.
		/// </summary>
		protected override void DoRefresh( FileSystemEventsSession session )
		{
		}

		public override bool IsSameAs( FileSystemItem target )
		{
			MemoryFile file = target as MemoryFile;
			// A null target, or a file of another type, gives false even when it names the same
			// path.
			return ( file != null ) && ( file.m_handler == m_handler );
		}

		protected override bool IsPathRooted( string path )
		{
			// No path counts as rooted for a memory file.
			return false;
		}
	}
}
