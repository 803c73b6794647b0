/*
 * Maps the file abstraction onto one path of the local disk. The path is made absolute once in the
 * constructor. Each property and operation then reads or changes the disk through File, FileInfo
 * and FileStream on every call, so nothing is cached. Equality and hashing go by that path.
 */
using System;
using System.IO;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>A file of the local disk, reached through System.IO.</summary>
	public class DiskFile : AbstractFile
	{
		private string m_fullName;

		public DiskFile( string fullName )
		{
			if( fullName == null )
				throw new ArgumentNullException( "fullName" );
			if( fullName.Trim().Length == 0 )
				throw new ArgumentException( "The file name is empty or contains only whitespace.", "fullName" );

			// Relative names are resolved against the current directory once, here; later changes
			// of that directory do not move the item.
			m_fullName = Path.GetFullPath( fullName );
		}

		protected override string DoName
		{
			get { return Path.GetFileName( m_fullName ); }
			set
			{
				string newFullName = Path.Combine( Path.GetDirectoryName( m_fullName ), value );
				// The rename stays within the same directory. If File.Move throws, m_fullName
				// keeps the old path.
				File.Move( m_fullName, newFullName );
				m_fullName = newFullName;
			}
		}

		protected override string DoFullName
		{
			get { return m_fullName; }
		}

		protected override FileAttributes DoAttributes
		{
			get { return File.GetAttributes( m_fullName ); }
			set { File.SetAttributes( m_fullName, value ); }
		}

		protected override DateTime DoCreationDateTime
		{
			get { return File.GetCreationTime( m_fullName ); }
			set { File.SetCreationTime( m_fullName, value ); }
		}

		protected override DateTime DoLastWriteDateTime
		{
			get { return File.GetLastWriteTime( m_fullName ); }
			set { File.SetLastWriteTime( m_fullName, value ); }
		}

		protected override DateTime DoLastAccessDateTime
		{
			get { return File.GetLastAccessTime( m_fullName ); }
			set { File.SetLastAccessTime( m_fullName, value ); }
		}

		protected override AbstractFolder DoParentFolder
		{
			get
			{
				// GetDirectoryName gives null for a root path, so a root has no parent folder.
				string parent = Path.GetDirectoryName( m_fullName );
				return ( parent == null ) ? null : new DiskFolder( parent );
			}
		}

		protected override AbstractFolder DoRootFolder
		{
			get { return new DiskFolder( Path.GetPathRoot( m_fullName ) ); }
		}

		protected override bool DoExists
		{
			get { return File.Exists( m_fullName ); }
		}

		protected override IBatchUpdateable BatchUpdateable
		{
			// Disk files offer no batch updater.
			get { return null; }
		}

		protected override long DoSize
		{
			get { return new FileInfo( m_fullName ).Length; }
		}

		protected override Stream DoOpenRead( FileSystemEventsSession session, FileShare share )
		{
			return new FileStream( m_fullName, FileMode.Open, FileAccess.Read, share );
		}

		protected override Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite, FileShare share )
		{
			// Overwrite truncates through FileMode.Create; otherwise FileMode.Append writes after
			// the existing data.
			return new FileStream( m_fullName, overwrite ? FileMode.Create : FileMode.Append, FileAccess.Write, share );
		}

		protected internal override void DoCreate( FileSystemEventsSession session )
		{
			if( File.Exists( m_fullName ) )
				throw new ItemAlreadyExistsException( this );

			// CreateNew throws if the file appears between the check and the open. The stream is
			// closed at once, which leaves an empty file.
			using( new FileStream( m_fullName, FileMode.CreateNew, FileAccess.Write ) )
			{
			}
		}

		protected internal override void DoDelete( FileSystemEventsSession session )
		{
			if( !File.Exists( m_fullName ) )
				throw new ItemDoesNotExistException( this );
			// Read-only files are refused with ItemIsReadOnlyException before File.Delete is
			// tried.
			if( ( File.GetAttributes( m_fullName ) & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
				throw new ItemIsReadOnlyException( this );

			File.Delete( m_fullName );
		}

		protected override void DoRefresh( FileSystemEventsSession session )
		{
			// Every property is read from the disk when asked for.
		}

		public override bool IsSameAs( FileSystemItem target )
		{
			DiskFile file = target as DiskFile;
			return ( file != null ) && DiskFolder.SamePath( m_fullName, file.m_fullName );
		}

		protected override bool IsPathRooted( string path )
		{
			return Path.IsPathRooted( path );
		}

		// Two objects naming the same path are the same item (the zip handlers are kept per file).
		public override bool Equals( object obj )
		{
			return IsSameAs( obj as FileSystemItem );
		}

		public override int GetHashCode()
		{
			// Where the separator is a backslash, the path is lowercased before hashing, so paths
			// that differ only in case hash alike.
			return ( Path.DirectorySeparatorChar == '\\' ) ? m_fullName.ToLowerInvariant().GetHashCode() : m_fullName.GetHashCode();
		}
	}
}
