/*
 * Represents a folder on the local disk through System.IO, keeping only a normalized full path and
 * reading every property from the disk each time it is asked for. The constructor makes the path
 * absolute and strips trailing separators, and it records whether the path is a drive or file
 * system root. Children, the parent and the root are returned as new DiskFolder or DiskFile
 * objects built from paths. Because equal paths count as the same item, Equals, GetHashCode and
 * IsSameAs all compare paths through SamePath's case rule.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>A folder of the local disk, reached through System.IO.</summary>
	public class DiskFolder : AbstractFolder
	{
		private string m_fullName;

		public DiskFolder( string fullName )
		{
			if( fullName == null )
				throw new ArgumentNullException( "fullName" );
			if( fullName.Trim().Length == 0 )
				throw new ArgumentException( "The folder name is empty or contains only whitespace.", "fullName" );

			// Relative names are resolved against the process's current directory, so the same
			// argument can name different folders over time.
			fullName = Path.GetFullPath( fullName );
			string root = Path.GetPathRoot( fullName );
			// Example: "C:\Data\" has root "C:\" (3 characters) and is trimmed to "C:\Data"; "C:\"
			// equals its root and keeps its separator, because trimming it would leave "C:", which
			// is a drive-relative path.
			if( fullName.Length > root.Length )
				fullName = fullName.TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );

			m_fullName = fullName;
			// A root keeps its trailing separator, so after normalization its length equals its
			// root's length.
			m_isRoot = ( fullName.Length == root.Length );
		}

		internal static bool SamePath( string first, string second )
		{
			// A backslash separator means Windows, whose paths are case-insensitive; other
			// platforms compare paths exactly.
			StringComparison comparison = ( Path.DirectorySeparatorChar == '\\' ) ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return string.Equals( first, second, comparison );
		}

		protected override string DoName
		{
			// A root has no last segment, so its name is the whole path, for example "C:\".
			get { return m_isRoot ? m_fullName : Path.GetFileName( m_fullName ); }
			set
			{
				// Renames within the same parent folder. The stored path changes only after
				// Directory.Move succeeds, so a failed move leaves the object on the old path. The
				// public Name setter rejects roots before this runs.
				string newFullName = Path.Combine( Path.GetDirectoryName( m_fullName ), value );
				Directory.Move( m_fullName, newFullName );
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
			// The Directory flag is always OR-ed in, so a caller cannot clear it from a folder.
			set { File.SetAttributes( m_fullName, value | FileAttributes.Directory ); }
		}

		protected override DateTime DoCreationDateTime
		{
			get { return Directory.GetCreationTime( m_fullName ); }
			set { Directory.SetCreationTime( m_fullName, value ); }
		}

		protected override DateTime DoLastWriteDateTime
		{
			get { return Directory.GetLastWriteTime( m_fullName ); }
			set { Directory.SetLastWriteTime( m_fullName, value ); }
		}

		protected override DateTime DoLastAccessDateTime
		{
			get { return Directory.GetLastAccessTime( m_fullName ); }
			set { Directory.SetLastAccessTime( m_fullName, value ); }
		}

		protected override AbstractFolder DoParentFolder
		{
			get
			{
				if( m_isRoot )
					return null;
				string parent = Path.GetDirectoryName( m_fullName );
				// Example: "C:\Data" gives the root folder "C:\".
				return ( parent == null ) ? null : new DiskFolder( parent );
			}
		}

		protected override AbstractFolder DoRootFolder
		{
			get { return m_isRoot ? this : new DiskFolder( Path.GetPathRoot( m_fullName ) ); }
		}

		protected override bool DoExists
		{
			get { return Directory.Exists( m_fullName ); }
		}

		protected override IBatchUpdateable BatchUpdateable
		{
			// Disk changes are applied immediately, so there is nothing to batch.
			get { return null; }
		}

		protected internal override void DoCreate( FileSystemEventsSession session )
		{
			// Directory.CreateDirectory does not fail on an existing folder, so the check makes a
			// duplicate create an error.
			if( Directory.Exists( m_fullName ) )
				throw new ItemAlreadyExistsException( this );

			Directory.CreateDirectory( m_fullName );
		}

		protected internal override void DoDelete( FileSystemEventsSession session )
		{
			if( !Directory.Exists( m_fullName ) )
				throw new ItemDoesNotExistException( this );
			// A read-only folder is refused up front instead of letting the delete fail on the
			// disk.
			if( ( File.GetAttributes( m_fullName ) & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
				throw new ItemIsReadOnlyException( this );

			// The children were deleted before their folder.
			Directory.Delete( m_fullName, false );
		}

		protected override void DoRefresh( FileSystemEventsSession session )
		{
			// Every property is read from the disk when asked for.
		}

		public override bool IsSameAs( FileSystemItem target )
		{
			DiskFolder folder = target as DiskFolder;
			return ( folder != null ) && SamePath( m_fullName, folder.m_fullName );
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
			// Lower-casing on Windows matches SamePath's case-insensitive comparison, so two equal
			// folders always have equal hashes.
			return ( Path.DirectorySeparatorChar == '\\' ) ? m_fullName.ToLowerInvariant().GetHashCode() : m_fullName.GetHashCode();
		}

		protected override FileSystemItem[] DoGetChildItems( FileSystemEventsSession session )
		{
			List<FileSystemItem> items = new List<FileSystemItem>();
			// Subfolders are listed before files.
			foreach( string folder in Directory.GetDirectories( m_fullName ) )
				items.Add( new DiskFolder( folder ) );
			foreach( string file in Directory.GetFiles( m_fullName ) )
				items.Add( new DiskFile( file ) );
			return items.ToArray();
		}

		protected override AbstractFile DoGetFile( FileSystemEventsSession session, string fileName )
		{
			// Only builds the path; the file may not exist.
			return new DiskFile( Path.Combine( m_fullName, fileName ) );
		}

		protected override AbstractFolder DoGetFolder( FileSystemEventsSession session, string folderName )
		{
			// An empty name stands for this folder itself.
			if( folderName.Length == 0 )
				return this;
			return new DiskFolder( Path.Combine( m_fullName, folderName ) );
		}
	}
}
