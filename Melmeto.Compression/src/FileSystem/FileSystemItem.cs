/*
 * Gives every file system the same public API for items. Each public member checks its arguments
 * and whether the item exists, calls a protected Do* member, and passes any failure through
 * PrepareItemException, so callers get a FileSystemException that names the item, or a public
 * exception. Create, Delete, CopyTo and MoveTo each open a session from the caller's
 * FileSystemEvents and bracket their work with the batch object, if any. Delete, CopyTo and MoveTo
 * fill the session's queue with (source, target) pairs through BuildItemList and then drain it
 * with a List* loop. The per-pair Core methods send failures to session.OnException, which decides
 * whether the item is retried or skipped, so one bad item does not end the whole operation.
 */
using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>
	/// The base of every file and folder of the file system abstraction. The public members check
	/// their arguments and the item's state, then hand the work to the protected Do* members that
	/// each file system implements. Copy, move, create and delete run through a list of item pairs
	/// built by <see cref="BuildList"/> and walked by the List* members.
	/// </summary>
	public abstract class FileSystemItem
	{
		/// <summary>Characters that can not be part of an item name (folder separators allowed).</summary>
		protected static readonly char[] InvalidChars = Path.GetInvalidPathChars();

		/// <summary>Set by the implementations whose item is a root folder.</summary>
		protected bool m_isRoot;

		protected FileSystemItem()
		{
		}

		#region Members each file system implements

		protected abstract string DoName { get; set; }

		protected abstract string DoFullName { get; }

		protected virtual bool DoHasAttributes
		{
			get { return true; }
		}

		protected abstract FileAttributes DoAttributes { get; set; }

		protected virtual bool DoHasCreationDateTime
		{
			get { return true; }
		}

		protected abstract DateTime DoCreationDateTime { get; set; }

		protected virtual bool DoHasLastWriteDateTime
		{
			get { return true; }
		}

		protected abstract DateTime DoLastWriteDateTime { get; set; }

		protected virtual bool DoHasLastAccessDateTime
		{
			get { return true; }
		}

		protected abstract DateTime DoLastAccessDateTime { get; set; }

		protected abstract AbstractFolder DoParentFolder { get; }

		protected abstract AbstractFolder DoRootFolder { get; }

		protected virtual bool DoIsRoot
		{
			get { return m_isRoot; }
		}

		protected abstract bool DoExists { get; }

		/// <summary>The object that batches the changes of this item's file system, if any.</summary>
		protected virtual IBatchUpdateable BatchUpdateable
		{
			get
			{
				// The root folder batches for its whole file system, and a root, or an item with
				// no root, batches for itself. Subclasses such as DiskFolder return null instead.
				AbstractFolder root = this.RootFolder;
				if( root == null || root == this )
					return this as IBatchUpdateable;
				return root as IBatchUpdateable;
			}
		}

		protected internal abstract void DoCreate( FileSystemEventsSession session );

		protected internal abstract void DoDelete( FileSystemEventsSession session );

		protected abstract void DoRefresh( FileSystemEventsSession session );

		public abstract bool IsSameAs( FileSystemItem target );

		protected abstract bool IsPathRooted( string path );

		/// <summary>Throws when a date can not be stored by this file system.</summary>
		protected virtual void EnsureDateIsValid( DateTime value )
		{
			// Earlier dates are rejected before they reach the file system.
			if( value.Year < 1601 )
				throw new ArgumentOutOfRangeException( "value", value, "The date is before the year 1601." );
		}

		/// <summary>Copies the attributes and dates of this item onto the target item.</summary>
		protected virtual void DoApplyPropertiesTo( FileSystemEventsSession session, FileSystemItem targetItem )
		{
			targetItem.DoApplyPropertiesFrom( session, this );
		}

		/// <summary>Takes the attributes and dates of the source item.</summary>
		protected virtual void DoApplyPropertiesFrom( FileSystemEventsSession session, FileSystemItem sourceItem )
		{
			try
			{
				// Only the three dates are copied, each only when both items support it, in the
				// order last write, creation, last access. A failure stops the remaining dates
				// without any error.
				if( sourceItem.HasLastWriteDateTime && this.HasLastWriteDateTime )
					this.LastWriteDateTime = sourceItem.LastWriteDateTime;
				if( sourceItem.HasCreationDateTime && this.HasCreationDateTime )
					this.CreationDateTime = sourceItem.CreationDateTime;
				if( sourceItem.HasLastAccessDateTime && this.HasLastAccessDateTime )
					this.LastAccessDateTime = sourceItem.LastAccessDateTime;
			}
			catch
			{
				// The target file system may not support these properties.
			}
		}

		/// <summary>The file holding this item (the zip file of a zipped item), if any.</summary>
		public virtual AbstractFile HostFile
		{
			get { return null; }
		}

		#endregion

		#region Public properties

		public string Name
		{
			get
			{
				try { return DoName; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
			set
			{
				// Roots are refused here, so a DoName setter never has to rename a root.
				if( value == null )
					throw new ArgumentNullException( "value" );
				if( this.IsRoot )
					throw new ItemIsRootFolderException( this );
				try { DoName = value; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		/// <summary>The full name of the item, after the full name of the file holding it (if any).</summary>
		public string HostedFullName
		{
			get
			{
				AbstractFile host = this.HostFile;
				// The host's hosted name comes first, so for an item nested several hosts deep the
				// names of every host are joined, outermost first.
				return ( host == null ) ? this.FullName : host.HostedFullName + this.FullName;
			}
		}

		public string FullName
		{
			get
			{
				try { return DoFullName; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public bool HasAttributes
		{
			get { return DoHasAttributes; }
		}

		public FileAttributes Attributes
		{
			get
			{
				// Every attribute and date accessor checks existence first, so a missing item
				// fails with ItemDoesNotExistException rather than with an error from the file
				// system.
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { return DoAttributes; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
			set
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { DoAttributes = value; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public bool HasCreationDateTime
		{
			get { return DoHasCreationDateTime; }
		}

		public DateTime CreationDateTime
		{
			get
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { return DoCreationDateTime; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
			set
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				// The date is checked before the file system is touched.
				EnsureDateIsValid( value );
				try { DoCreationDateTime = value; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public bool HasLastWriteDateTime
		{
			get { return DoHasLastWriteDateTime; }
		}

		public DateTime LastWriteDateTime
		{
			get
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { return DoLastWriteDateTime; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
			set
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				EnsureDateIsValid( value );
				try { DoLastWriteDateTime = value; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public bool HasLastAccessDateTime
		{
			get { return DoHasLastAccessDateTime; }
		}

		public DateTime LastAccessDateTime
		{
			get
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				try { return DoLastAccessDateTime; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
			set
			{
				if( !this.Exists )
					throw new ItemDoesNotExistException( this );
				EnsureDateIsValid( value );
				try { DoLastAccessDateTime = value; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public AbstractFolder ParentFolder
		{
			get
			{
				try { return DoParentFolder; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public AbstractFolder RootFolder
		{
			get
			{
				try { return DoRootFolder; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		public bool IsRoot
		{
			get { return DoIsRoot; }
		}

		public bool Exists
		{
			get
			{
				try { return DoExists; }
				catch( Exception except ) { throw PrepareItemException( except ); }
			}
		}

		#endregion

		#region Public methods

		public void Create()
		{
			Create( FileSystemEvents.Empty, null );
		}

		public void Create( FileSystemEvents events, object userData )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );

			FileSystemEventsSession session = events.CreateSession( this, userData );
			// The whole operation is reported as concerning this item.
			session.CurrentItem = this;

			IBatchUpdateable batch = this.BatchUpdateable;
			if( batch != null )
				batch.BeginUpdate( events, userData );
			try
			{
				// Missing parent folders are created first, from the top down.
				AbstractFolder parent = this.ParentFolder;
				// Parent.Create recurses until it reaches an ancestor that exists, so missing
				// folders are created from the top down as the calls return. Each call opens its
				// own session and batch bracket.
				if( parent != null && !parent.Exists )
					parent.Create( events, userData );

				DoCreate( session );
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

		public void Delete()
		{
			Delete( FileSystemEvents.Empty, null );
		}

		public void Delete( FileSystemEvents events, object userData )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( this.IsRoot )
				throw new ItemIsRootFolderException( this );

			FileSystemEventsSession session = events.CreateSession( this, userData );

			IBatchUpdateable batch = this.BatchUpdateable;
			if( batch != null )
				batch.BeginUpdate( events, userData );
			try
			{
				// With forward set to false, children are queued before their folder, so every
				// folder is already empty when it is deleted.
				BuildItemList( session, null, false, true, true, new Filter[0] );
				ListDelete( session );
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

		public void Refresh()
		{
			Refresh( FileSystemEvents.Empty, null );
		}

		public void Refresh( FileSystemEvents events, object userData )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );

			try
			{
				DoRefresh( events.CreateSession( this, userData ) );
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
		}

		public FileSystemItem CopyTo( FileSystemItem destination, bool replaceExistingFiles )
		{
			return CopyTo( FileSystemEvents.Empty, null, destination, replaceExistingFiles );
		}

		public FileSystemItem CopyTo( FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( destination == null )
				throw new ArgumentNullException( "destination" );
			if( !this.Exists )
				throw new ItemDoesNotExistException( this );

			FileSystemEventsSession session = events.CreateSession( this, userData );

			// A copy only changes the destination, so only the destination's batch is used.
			IBatchUpdateable batch = destination.BatchUpdateable;
			if( batch != null )
				batch.BeginUpdate( events, userData );
			try
			{
				// With forward set to true, a folder is queued before its children, so each target
				// folder is created before anything is copied into it.
				BuildItemList( session, destination, true, true, true, new Filter[0] );
				// The result is the target of the first pair, which is this item's copy.
				return ListCopyTo( session, replaceExistingFiles );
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

		public FileSystemItem MoveTo( FileSystemItem destination, bool replaceExistingFiles )
		{
			return MoveTo( FileSystemEvents.Empty, null, destination, replaceExistingFiles );
		}

		public FileSystemItem MoveTo( FileSystemEvents events, object userData, FileSystemItem destination, bool replaceExistingFiles )
		{
			if( events == null )
				throw new ArgumentNullException( "events" );
			if( destination == null )
				throw new ArgumentNullException( "destination" );
			if( !this.Exists )
				throw new ItemDoesNotExistException( this );
			if( this.IsRoot )
				throw new ItemIsRootFolderException( this );

			FileSystemEventsSession session = events.CreateSession( this, userData );

			IBatchUpdateable destinationBatch = destination.BatchUpdateable;
			IBatchUpdateable sourceBatch = this.BatchUpdateable;
			if( destinationBatch != null )
				destinationBatch.BeginUpdate( events, userData );
			// When source and destination share one batch object, it is begun once, so Begin and
			// End calls stay paired.
			if( sourceBatch != null && sourceBatch != destinationBatch )
				sourceBatch.BeginUpdate( events, userData );
			try
			{
				BuildItemList( session, destination, true, true, true, new Filter[0] );
				FileSystemItem result = ListMoveTo( session, replaceExistingFiles );

				// The files went one by one; the emptied source folders go last.
				if( this is AbstractFolder && this.Exists )
				{
					// A new session is used so that the deletion queue does not mix with the one
					// that was just drained.
					FileSystemEventsSession deleteSession = events.CreateSession( this, userData );
					BuildItemList( deleteSession, null, false, true, true, new Filter[0] );
					ListDelete( deleteSession );
				}
				return result;
			}
			catch( Exception except )
			{
				throw PrepareItemException( except );
			}
			finally
			{
				// Batches end in the reverse of the order they began.
				if( sourceBatch != null && sourceBatch != destinationBatch )
					sourceBatch.EndUpdate( events, userData );
				if( destinationBatch != null )
					destinationBatch.EndUpdate( events, userData );
			}
		}

		public override string ToString()
		{
			return this.FullName;
		}

		#endregion

		#region List building and processing

		/// <summary>
		/// Queues the (source, target) pairs of an operation in the session. A file gives one
		/// pair; a folder gives its own pair, then (when recursive) the pairs of its children.
		/// The target is found in <paramref name="destination"/>: a folder receives the item
		/// under the same name, a file is the target itself. When forward is false (delete),
		/// the children are queued before their folder.
		/// </summary>
		protected internal virtual void BuildList( FileSystemEventsSession session, FileSystemItem destination, bool forward,
			bool recursive, bool includeFolders, Filter[] filters )
		{
			BuildItemList( session, destination, forward, recursive, includeFolders, filters );
		}

		internal void BuildItemList( FileSystemEventsSession session, FileSystemItem destination, bool forward,
			bool recursive, bool includeFolders, Filter[] filters )
		{
			FileSystemItem target = GetTargetItem( destination );
			AbstractFolder thisFolder = this as AbstractFolder;

			if( thisFolder == null )
			{
				// A file gives exactly one pair, even when includeFolders is false.
				session.OnNewItemToProcess( this, target );
				return;
			}

			if( forward && includeFolders )
				session.OnNewItemToProcess( this, target );

			// The children are given this folder's target as their destination, so each level of
			// the tree maps to the same level under the target.
			if( recursive )
				thisFolder.BuildChildList( session, target as AbstractFolder, forward, recursive, includeFolders, filters );

			if( !forward && includeFolders )
				session.OnNewItemToProcess( this, target );
		}

		internal FileSystemItem GetTargetItem( FileSystemItem destination )
		{
			// With no destination, as in a delete, every pair has a null target.
			if( destination == null )
				return null;

			AbstractFolder destinationFolder = destination as AbstractFolder;
			if( destinationFolder == null )
				return destination;

			// A folder destination receives an item with the same name: copying "a.txt" to a
			// folder gives that folder's GetFile("a.txt"). A file destination is used as the
			// target itself.
			if( this is AbstractFolder )
				return destinationFolder.GetFolder( this.Name );
			return destinationFolder.GetFile( this.Name );
		}

		protected virtual FileSystemItem ListCopyTo( FileSystemEventsSession session, bool replaceExistingFiles )
		{
			ItemPair first = session.GetNextItemPair( true );
			ItemPair pair = first;
			while( pair != null )
			{
				ListCopyToCore( session, pair, replaceExistingFiles );
				pair = session.GetNextItemPair( true );
			}
			// An empty queue gives null.
			return ( first == null ) ? null : first.target;
		}

		protected virtual FileSystemItem ListMoveTo( FileSystemEventsSession session, bool replaceExistingFiles )
		{
			ItemPair first = session.GetNextItemPair( true );
			ItemPair pair = first;
			while( pair != null )
			{
				ListMoveToCore( session, pair, replaceExistingFiles );
				pair = session.GetNextItemPair( true );
			}
			return ( first == null ) ? null : first.target;
		}

		protected virtual void ListCreate( FileSystemEventsSession session )
		{
			ItemPair pair;
			while( ( pair = session.GetNextItemPair( false ) ) != null )
				ListCreateCore( session, pair );
		}

		protected virtual void ListDelete( FileSystemEventsSession session )
		{
			ItemPair pair;
			while( ( pair = session.GetNextItemPair( false ) ) != null )
				ListDeleteCore( session, pair );
		}

		/// <summary>Copies one source item onto its target: a folder is created, a file's data copied.</summary>
		protected void ListCopyToCore( FileSystemEventsSession session, ItemPair pair, bool replaceExistingFiles )
		{
			// The loop exists only for retries: every success returns, and a failure goes around
			// again only when session.OnException returns true.
			while( true )
			{
				try
				{
					AbstractFile sourceFile = pair.current as AbstractFile;
					if( sourceFile == null )
					{
						AbstractFolder targetFolder = pair.target as AbstractFolder;
						// An existing target folder is left as it is, and its dates are not
						// overwritten.
						if( targetFolder != null && !targetFolder.Exists )
						{
							targetFolder.Create();
							pair.current.DoApplyPropertiesTo( session, targetFolder );
						}
						return;
					}

					AbstractFile targetFile = pair.target as AbstractFile;
					if( targetFile == null )
						throw new FileSystemNotSupportedException( "A file can only be copied onto a file or into a folder.", pair.target );

					if( targetFile.Exists )
					{
						if( !replaceExistingFiles )
							throw new ItemAlreadyExistsException( targetFile );
						// Copying a file onto itself is skipped, so the same file is never opened
						// for reading and writing at once.
						if( sourceFile.IsSameAs( targetFile ) )
							return;
					}
					else
					{
						targetFile.Create();
					}

					using( Stream source = sourceFile.OpenRead() )
					using( Stream target = targetFile.OpenWrite( true ) )
					{
						byte[] buffer = new byte[ 65536 ];
						int read;
						// The data goes through in 64 KiB chunks, each reported as it is written.
						// Example: a 150,000-byte file is reported as 65,536, 65,536 and 18,928
						// bytes.
						while( ( read = source.Read( buffer, 0, buffer.Length ) ) > 0 )
						{
							target.Write( buffer, 0, read );
							session.OnBytesProcessed( read );
						}
					}
					session.OnBytesCompleted();

					// The dates are applied after both streams are closed, because writing and
					// closing the target would change its last-write time.
					sourceFile.DoApplyPropertiesTo( session, targetFile );
					return;
				}
				catch( Exception except )
				{
					// Bytes already counted for a failed attempt are taken back before a retry or
					// skip, so the progress totals do not count them twice.
					session.OnUndoBytesProcessed();
					if( !session.OnException( except ) )
						return;
				}
			}
		}

		/// <summary>Moves one source item: copies it, then deletes the source (a folder once empty).</summary>
		protected void ListMoveToCore( FileSystemEventsSession session, ItemPair pair, bool replaceExistingFiles )
		{
			ListCopyToCore( session, pair, replaceExistingFiles );

			AbstractFolder sourceFolder = pair.current as AbstractFolder;
			// Source folders are not deleted here. MoveTo deletes whatever is left of the source
			// tree after the whole queue has been processed.
			if( sourceFolder != null )
			{
				// The folder's children come after it in the list; it is deleted by the last one.
				return;
			}

			try
			{
				if( pair.current.Exists )
					pair.current.DoDelete( session );
			}
			catch( Exception except )
			{
				// The result of OnException is ignored here, so a failed delete is reported but
				// never retried.
				session.OnException( except );
			}
		}

		protected void ListCreateCore( FileSystemEventsSession session, ItemPair pair )
		{
			try
			{
				// Items that already exist are skipped, so running this again over the same list
				// does nothing.
				if( !pair.current.Exists )
					pair.current.DoCreate( session );
			}
			catch( Exception except )
			{
				session.OnException( except );
			}
		}

		protected void ListDeleteCore( FileSystemEventsSession session, ItemPair pair )
		{
			try
			{
				if( pair.current.Exists )
					pair.current.DoDelete( session );
			}
			catch( Exception except )
			{
				session.OnException( except );
			}
		}

		#endregion

		internal Exception PrepareItemException( Exception except )
		{
			FileSystemException fileSystemException = except as FileSystemException;
			if( fileSystemException != null )
			{
				// An item already attached is kept, so the innermost item that failed stays on the
				// exception as it goes up through the calls.
				if( fileSystemException.Item == null )
					fileSystemException.Item = this;
				return fileSystemException;
			}
			if( except is NotSupportedException )
				return new FileSystemNotSupportedException( this, except );
			// Public exceptions pass through unchanged; all others are wrapped in
			// FileSystemInternalException with this item attached.
			if( ExceptionFilter.IsPublicException( except ) )
				return except;
			return new FileSystemInternalException( this, except );
		}
	}
}
