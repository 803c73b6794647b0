/*
 * Provides the folder behaviour shared by file system backends on top of three hooks that
 * subclasses implement: list the children, and look up a file or a folder by relative name.
 * Lookups, listings and copies pass failures through PrepareItemException. Listing walks the tree
 * through the private Collect pair. Copy and move first queue every child with its destination
 * target through BuildChildList, then hand the session to ListCopyTo or ListMoveTo, inside
 * BeginUpdate/EndUpdate of a batch updater when one is present.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>
	/// The base of every folder of the file system abstraction: its child items, the files and
	/// folders found by name, and the copy of its contents.
	/// </summary>
	public abstract class AbstractFolder : FileSystemItem
	{
		protected AbstractFolder()
		{
		}

		/// <summary>
		/// Returns the direct children only; the recursive walks here descend into subfolders
		/// themselves.
		/// </summary>
		protected abstract FileSystemItem[] DoGetChildItems( FileSystemEventsSession session );

		protected abstract AbstractFile DoGetFile( FileSystemEventsSession session, string fileName );

		protected abstract AbstractFolder DoGetFolder( FileSystemEventsSession session, string folderName );

		#region Items by name

		/// <summary>Gets a file of this folder (or below it) by its relative name; it need not exist.</summary>
		public AbstractFile GetFile( string fileName )
		{
			if( fileName == null )
				throw new ArgumentNullException( "fileName" );

			try
			{
				// Lookups use a session from FileSystemEvents.Empty, and the item returned may not
				// exist yet.
				return DoGetFile( FileSystemEvents.Empty.CreateSession( this, null ), fileName );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
		}

		/// <summary>Gets a folder of this folder (or below it) by its relative name; it need not exist.</summary>
		public AbstractFolder GetFolder( string folderName )
		{
			if( folderName == null )
				throw new ArgumentNullException( "folderName" );

			try
			{
				return DoGetFolder( FileSystemEvents.Empty.CreateSession( this, null ), folderName );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
		}

		/// <summary>
		/// Creates a file in this folder. An existing file is replaced by an empty one when
		/// overwrite is set, else <see cref="ItemAlreadyExistsException"/> is thrown.
		/// </summary>
		public AbstractFile CreateFile( string fileName, bool overwrite )
		{
			AbstractFile file = GetFile( fileName );

			// An existing file is deleted and then created anew rather than reused.
			if( file.Exists )
			{
				if( !overwrite )
					throw new ItemAlreadyExistsException( file );
				file.Delete();
			}

			file.Create();
			return file;
		}

		/// <summary>Creates a folder in this folder, or returns it when it already exists.</summary>
		public AbstractFolder CreateFolder( string folderName )
		{
			AbstractFolder folder = GetFolder( folderName );

			if( !folder.Exists )
				folder.Create();

			return folder;
		}

		/// <summary>Creates an empty file with a unique name in this folder.</summary>
		public AbstractFile CreateTempFile()
		{
			if( !this.Exists )
				this.Create();

			// The Guid in "N" format is 32 hex digits without hyphens, so the name is tmp, those
			// digits, then .tmp.
			AbstractFile file = GetFile( "tmp" + Guid.NewGuid().ToString( "N" ) + ".tmp" );
			file.Create();
			return file;
		}

		#endregion

		#region Listing

		public FileSystemItem[] GetItems( bool recursive, params object[] filters )
		{
			return GetItems( FileSystemEvents.Empty, null, recursive, filters );
		}

		public FileSystemItem[] GetItems( FileSystemEvents events, object userData, bool recursive, params object[] filters )
		{
			return Collect( events, userData, recursive, true, true, filters ).ToArray();
		}

		public AbstractFile[] GetFiles( bool recursive, params object[] filters )
		{
			return GetFiles( FileSystemEvents.Empty, null, recursive, filters );
		}

		public AbstractFile[] GetFiles( FileSystemEvents events, object userData, bool recursive, params object[] filters )
		{
			// The cast cannot fail because Collect was asked for files only, with folders false.
			return Collect( events, userData, recursive, true, false, filters ).ConvertAll( delegate( FileSystemItem item ) { return (AbstractFile)item; } ).ToArray();
		}

		public AbstractFolder[] GetFolders( bool recursive, params object[] filters )
		{
			return GetFolders( FileSystemEvents.Empty, null, recursive, filters );
		}

		public AbstractFolder[] GetFolders( FileSystemEvents events, object userData, bool recursive, params object[] filters )
		{
			return Collect( events, userData, recursive, false, true, filters ).ConvertAll( delegate( FileSystemItem item ) { return (AbstractFolder)item; } ).ToArray();
		}

		private List<FileSystemItem> Collect( FileSystemEvents events, object userData, bool recursive, bool files, bool folders, object[] filters )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			// These checks run outside the try, so a missing folder throws
			// ItemDoesNotExistException without going through PrepareItemException.
			if( !this.Exists )
				throw new ItemDoesNotExistException( this );

			Filter[] filterArray = Filter.GetFiltersFromParams( filters );
			FileSystemEventsSession session = events.CreateSession( this, userData );
			List<FileSystemItem> result = new List<FileSystemItem>();

			try
			{
				Collect( session, this, recursive, files, folders, filterArray, result );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
			return result;
		}

		private static void Collect( FileSystemEventsSession session, AbstractFolder folder, bool recursive, bool files, bool folders,
			Filter[] filters, List<FileSystemItem> result )
		{
			session.OnScanningFolder( folder );

			foreach( FileSystemItem item in folder.DoGetChildItems( session ) )
			{
				AbstractFolder subFolder = item as AbstractFolder;
				// A subfolder that fails the filters is neither listed nor searched, so the
				// filters also prune the recursion.
				bool matching = Filter.IsItemMatchingAll( item, filters );

				if( subFolder == null )
				{
					if( files && matching )
						result.Add( item );
					continue;
				}

				if( folders && matching )
					result.Add( item );
				// Matching folders are entered even when only files are wanted, so files deeper
				// down are still found.
				if( recursive && matching )
					Collect( session, subFolder, recursive, files, folders, filters, result );
			}
		}

		#endregion

		#region Copying the contents

		public void CopyFilesTo( AbstractFolder destination, bool recursive, bool replaceExistingFiles, params object[] filters )
		{
			CopyFilesTo( FileSystemEvents.Empty, null, destination, recursive, replaceExistingFiles, filters );
		}

		/// <summary>
		/// Copies the files of this folder (and, when recursive, its subfolders with their files)
		/// into the destination folder, which is created when missing.
		/// </summary>
		public void CopyFilesTo( FileSystemEvents events, object userData, AbstractFolder destination, bool recursive,
			bool replaceExistingFiles, params object[] filters )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( destination == null )
				throw new ArgumentNullException( "destination" );

			Filter[] filterArray = Filter.GetFiltersFromParams( filters );
			FileSystemEventsSession session = events.CreateSession( this, userData );

			// The destination's batch begins before the destination may be created and ends in
			// finally, even when the copy throws.
			IBatchUpdateable batch = destination.BatchUpdateable;
			if( batch != null )
				batch.BeginUpdate( events, userData );
			try
			{
				if( !destination.Exists )
					destination.Create( events, userData );

				// The list is built forward with folders included, so each target folder is queued
				// ahead of the files that go into it.
				BuildList( session, destination, true, recursive, true, filterArray );
				ListCopyTo( session, replaceExistingFiles );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
			finally
			{
				if( batch != null )
					batch.EndUpdate( events, userData );
			}
		}

		public void MoveFilesTo( AbstractFolder destination, bool recursive, bool replaceExistingFiles, params object[] filters )
		{
			MoveFilesTo( FileSystemEvents.Empty, null, destination, recursive, replaceExistingFiles, filters );
		}

		public void MoveFilesTo( FileSystemEvents events, object userData, AbstractFolder destination, bool recursive,
			bool replaceExistingFiles, params object[] filters )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( destination == null )
				throw new ArgumentNullException( "destination" );

			Filter[] filterArray = Filter.GetFiltersFromParams( filters );
			FileSystemEventsSession session = events.CreateSession( this, userData );

			IBatchUpdateable destinationBatch = destination.BatchUpdateable;
			IBatchUpdateable sourceBatch = this.BatchUpdateable;
			if( destinationBatch != null )
				destinationBatch.BeginUpdate( events, userData );
			// When source and destination share one batch updater, it is begun and ended once;
			// otherwise the two are ended in the reverse order of beginning.
			if( sourceBatch != null && sourceBatch != destinationBatch )
				sourceBatch.BeginUpdate( events, userData );
			try
			{
				if( !destination.Exists )
					destination.Create( events, userData );

				BuildList( session, destination, true, recursive, true, filterArray );
				ListMoveTo( session, replaceExistingFiles );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
			finally
			{
				if( sourceBatch != null && sourceBatch != destinationBatch )
					sourceBatch.EndUpdate( events, userData );
				if( destinationBatch != null )
					destinationBatch.EndUpdate( events, userData );
			}
		}

		/// <summary>
		/// Called on the source folder of CopyFilesTo/MoveFilesTo: queues its children (not the
		/// folder itself) with their targets in the destination folder.
		/// </summary>
		protected internal override void BuildList( FileSystemEventsSession session, FileSystemItem destination, bool forward,
			bool recursive, bool includeFolders, Filter[] filters )
		{
			BuildChildList( session, destination as AbstractFolder, forward, recursive, includeFolders, filters );
		}

		internal void BuildChildList( FileSystemEventsSession session, AbstractFolder destination, bool forward,
			bool recursive, bool includeFolders, Filter[] filters )
		{
			session.OnScanningFolder( this );

			foreach( FileSystemItem item in DoGetChildItems( session ) )
			{
				// A child that fails the filters is skipped together with everything inside it;
				// null filters let every child through.
				if( filters != null && !Filter.IsItemMatchingAll( item, filters ) )
					continue;

				AbstractFolder subFolder = item as AbstractFolder;
				// Without a destination, items are queued with a null target.
				FileSystemItem target = ( destination == null ) ? null : item.GetTargetItem( destination );

				// Files are queued at every level reached, even when not recursive; subfolders are
				// queued and entered only when recursive.
				if( subFolder == null )
				{
					session.OnNewItemToProcess( item, target );
					continue;
				}

				if( !recursive )
					continue;

				// Forward puts a folder before its contents and backward after them. For children
				// f and S, with g inside S, forward queues f, S, g and backward queues f, g, S.
				if( forward && includeFolders )
					session.OnNewItemToProcess( item, target );

				subFolder.BuildChildList( session, target as AbstractFolder, forward, recursive, includeFolders, filters );

				if( !forward && includeFolders )
					session.OnNewItemToProcess( item, target );
			}
		}

		#endregion
	}
}
