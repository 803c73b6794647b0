using System;
using System.Collections.Generic;
using System.IO;

using Melmeto.Compression;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Dates;

namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// Represents a folder or directory of a zip archive.
	/// </summary>
	public class ZippedFolder : AbstractFolder
	{
		/// <summary>
		/// Shared with every folder and file object of the same archive; each constructor takes a
		/// reference through ZipHandler.GetZipHandler and the finalizer gives it back with
		/// RemoveZipHandler.
		/// </summary>
		internal ZipHandler m_zipHandler;
		/// <summary>
		/// Always starts and ends with the directory separator once a constructor has run; the root
		/// is the single separator, so a length of one marks the root.
		/// </summary>
		internal string m_fullName = string.Empty;

		/// <summary>
		/// Creates and initializes a new instance of the ZippedFolder class
		/// using the specified zip container file and zip folder name.
		/// </summary>
		/// <param name="zipFile">The zip container file.</param>
		/// <param name="folderName">A string that contains the name of this folder.</param>
		/// <exception cref="ArgumentNullException">
		/// The <i>zipFile</i> or the <i>folderName</i> parameter is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The <i>folderName</i> parameter is empty or contains only whitespace
		/// or one or more invalid characters.
		/// </exception>
		/// <remarks>
		/// The structure of the specified name is similar to the folder
		/// properties of the System.IO.Path class: a string like
		/// <c>"Folder\SomeSubFolder\"</c> is acceptable.
		/// </remarks>
		public ZippedFolder( AbstractFile zipFile, string folderName )
			:this( FileSystemEvents.Empty, null, zipFile, folderName )
		{}
		/// <summary>
		/// Creates and initializes a new instance of the ZippedFolder class
		/// using the specified zip container file, zip folder name and event
		/// manager.
		/// </summary>
		/// <param name="events">The event manager.</param>
		/// <param name="userData">A user-defined data for logging purposes.</param>
		/// <param name="zipFile">The zip container file.</param>
		/// <param name="folderName">A string that contains the name of this folder.</param>
		/// <exception cref="ArgumentNullException">
		/// The <b>events</b>, <i>zipFile</i> or the <i>folderName</i>
		/// parameter is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The <i>folderName</i> parameter is empty or contains only whitespace
		/// or one or more invalid characters.
		/// </exception>
		/// <remarks>
		/// The structure of the specified name is similar to the folder
		/// properties of the System.IO.Path class: a string like
		/// <c>"Folder\SomeSubFolder\"</c> is acceptable.
		/// </remarks>
		public ZippedFolder( FileSystemEvents events, object userData, AbstractFile zipFile, string folderName )
		{
			if ( events == null ) {
				throw new ArgumentNullException( "events" );
			}
			if ( zipFile == null ) {
				throw new ArgumentNullException( "zipFile" );
			}
			if ( folderName == null ) {
				throw new ArgumentNullException( "folderName" );
			}
			
			// An empty trim array means TrimEnd strips trailing whitespace, so a name like "Sub  "
			// is stored as "Sub".
			folderName = folderName.TrimEnd( new char[] {} );
			// TrimEnd() removes any kind of whitespace from the end of the string like NUL, SPACE, \r and \n also.
			// But by the end we won't treat a string w/ \r and \n as valid item name.
			if ( folderName.Length == 0 ) {
				throw new ArgumentException( "The folder name is empty or contains only whitespace.", "folderName" );
			}
			// The check runs before the separators are normalized, so InvalidChars must not hold
			// either separator or nested names such as "A\B\" would be refused.
			if ( folderName.IndexOfAny( InvalidChars ) != -1 ) {
				throw new ArgumentException( "The folder name contains invalid characters.", "folderName" );
			}

			// Normalizing to the primary separator keeps stored names comparable, so "A/B" and
			// "A\B" end up as the same full name, "\A\B\".
			folderName = folderName.Replace( Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar );
			// Adding both the leading and the trailing separator makes "Folder\Sub" become
			// "\Folder\Sub\", and "\" alone stays the root.
			if ( !folderName.StartsWith( Path.DirectorySeparatorChar.ToString() ) ) {
				folderName = Path.DirectorySeparatorChar + folderName;
			}
			if ( !folderName.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) {
				folderName = folderName + Path.DirectorySeparatorChar;
			}
			
			// The session ties events and user data to this folder for the archive lookup that
			// follows.
			FileSystemEventsSession session = events.CreateSession( this, userData );
			this.m_zipHandler = ZipHandler.GetZipHandler( session, zipFile );
			
			this.m_fullName = folderName;
			// Only the bare separator counts as root, since every name was given a leading and a
			// trailing separator above.
			this.m_isRoot = ( folderName.Length == 1 );
		}

		/// <summary>
		/// Gets or sets the comment of the folder.
		/// </summary>
		/// <value>A string that represents the comment of the folder.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual string Comment
		{
			get
			{
				try {
					// The root has no entry of its own, so its comment is the archive-level
					// comment.
					if ( this.m_isRoot ) {
						return this.m_zipHandler.ZipComment;
					}
					ZipItemHandler itemHandler = GetItemHandler();
					return itemHandler.FileComment;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					if ( this.m_isRoot ) {
						this.m_zipHandler.ZipComment = value;
					} else {
						ZipItemHandler itemHandler = GetItemHandler();
						itemHandler.FileComment = value;
					}
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets the volume (disk) on which this item is (or will be) located.
		/// </summary>
		/// <value>
		/// The number of the disk. If this item will be located on the last
		/// volume, the value can be <b>0</b>. If a single disk zip file is
		/// used, or the zip file is an Self-extracting archive (SFX), the value
		/// is also <b>0</b>.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This is a 1-based value. When an archive is split, the first volume
		/// starts with <i>DiskNumber</i> 1.
		/// </remarks>
		public virtual int DiskNumber
		{
			get
			{
				try {
					if ( this.m_isRoot ) {
						// uint.MaxValue is the marker for a disk number that is not known; it is
						// reported as 0, otherwise the value is shifted to 1-based (0 becomes 1).
						uint n = this.m_zipHandler.LastDiskNumber;
						if ( n == uint.MaxValue ) {
							return 0;
						} else {
							// Values of int.MaxValue and above wrap when cast, because only
							// uint.MaxValue is tested for.
							return (int) n + 1;
						}
					} else {
						uint n = GetItemHandler().DiskNumber;
						if ( n == uint.MaxValue ) {
							return 0;
						} else {
							return (int) n + 1;
						}
					}
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>Accesses the optional extra headers of the folder.</summary>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public ExtraHeaders ExtraHeaders
		{
			get
			{
				ExtraHeaders result = ExtraHeaders.None;
				// This getter does not pass through PrepareException, so handler errors reach the
				// caller unwrapped.
				ZipItemHandler itemHandler = this.m_zipHandler.GetItemHandler( this.m_fullName );
				foreach ( ExtraHeader extraHeader in itemHandler.ExtraHeaders ) {
					switch( extraHeader.Signature ) {
						// Each signature maps to one flag; headers with other signatures are left
						// out of the result, and the folder setter only knows the three signatures
						// handled here.
						case FileTimesExtraHeader.FileTimesSignature:
							result |= ExtraHeaders.FileTimes;
							break;
						case ExtendedTimeStampExtraHeader.ExtendedTimeStampSignature:
							result |= ExtraHeaders.ExtendedTimeStamp;
							break;
						case UnicodeExtraHeader.UnicodeSignature:
							result |= ExtraHeaders.Unicode;
							break;
						default:
							// Unknown extra header
							break;
					}
				}

				return result;
			}
			set
			{
				// Only Unicode, FileTimes and ExtendedTimeStamp can be set on a folder; any other
				// bit is refused before anything is changed.
				if ( ( value & ( ExtraHeaders.Unicode | ExtraHeaders.FileTimes | ExtraHeaders.ExtendedTimeStamp ) ) != value ) {
					throw new ArgumentException( "Unknown extra header flag.", "DefaultExtraHeaders" );
				}

				// An empty event session is enough here, since the modify reference below only
				// needs a session to count against.
				FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession( this, null );
				// The modify reference holds the archive open for writing while the headers
				// change; the finally block always gives it back, even on failure.
				m_zipHandler.AddRefModify( session );
				try {
					ZipItemHandler itemHandler = this.m_zipHandler.GetItemHandler( this.m_fullName );

					// Each header is added only when missing and removed only when present, so the
					// archive is marked Dirty only when the list really changes; setting the same
					// flags twice writes nothing.
					ExtraHeader header = itemHandler.ExtraHeaders.Find( UnicodeExtraHeader.UnicodeSignature );
					if ( ( value & ExtraHeaders.Unicode ) == ExtraHeaders.Unicode ) {
						if ( header == null ) {
							itemHandler.ExtraHeaders.Add( new UnicodeExtraHeader() );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					} else {
						if ( header != null ) {
							itemHandler.ExtraHeaders.Remove( header );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					}

					header = itemHandler.ExtraHeaders.Find( FileTimesExtraHeader.FileTimesSignature );
					if ( ( value & ExtraHeaders.FileTimes ) == ExtraHeaders.FileTimes ) {
						if ( header == null ) {
							itemHandler.ExtraHeaders.Add( new FileTimesExtraHeader() );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					} else {
						if ( header != null ) {
							itemHandler.ExtraHeaders.Remove( header );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					}

					header = itemHandler.ExtraHeaders.Find( ExtendedTimeStampExtraHeader.ExtendedTimeStampSignature );
					if ( ( value & ExtraHeaders.ExtendedTimeStamp ) == ExtraHeaders.ExtendedTimeStamp ) {
						if ( header == null ) {
							itemHandler.ExtraHeaders.Add( new ExtendedTimeStampExtraHeader() );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					} else {
						if ( header != null ) {
							itemHandler.ExtraHeaders.Remove( header );
							m_zipHandler.Dirty = Dirtiness.Dirty;
						}
					}
				} finally {
					m_zipHandler.ReleaseModify( session );
				}
			}
		}

		/// <summary>
		/// Gets the file that contains this folder.
		/// </summary>
		/// <value>The file that contains this folder.</value>
		/// <remarks>
		/// This property is like <i>ParentFolder</i>, but a 'zip item' is never
		/// contained by another 'zip item'.
		/// </remarks>
		public override AbstractFile HostFile
		{
			get
			{
				return this.m_zipHandler.LastZipFile;
			}
		}
		
		/// <summary>
		/// Gets the text encoding of the folder.
		/// </summary>
		/// <value>The text encoding of the folder.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual TextEncoding TextEncoding
		{
			get
			{
				ZipItemHandler itemHandler = GetItemHandler();
				// The getter reflects the general purpose text encoding flag of this item's
				// header.
				return itemHandler.LanguageEncoding ? TextEncoding.Unicode : TextEncoding.Standard;
			}
		}
		/// <summary>
		/// Gets the utilization policy of the 'Unicode' extra header and
		/// text encoding flag.
		/// </summary>
		/// <value>The policy of the folder.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual UnicodeUsagePolicy UnicodeUsagePolicy
		{
			get
			{
				ZipItemHandler itemHandler = GetItemHandler();
				return itemHandler.UnicodeOnNonASCIIOnly ? UnicodeUsagePolicy.NonASCIIOnly : UnicodeUsagePolicy.Always;
			}
		}

		/// <summary>
		/// Used for child, parent and lookup objects that share an open archive; fullName is
		/// assumed to be normalized already and is not checked here.
		/// </summary>
		internal ZippedFolder( ZipHandler handler, string fullName )
		{
			if ( handler == null ) {
				throw new ArgumentNullException( "handler" );
			}
			if ( fullName == null ) {
				throw new ArgumentNullException( "fullName" );
			}

			// Takes one more reference on the shared handler, which the finalizer releases.
			this.m_zipHandler = ZipHandler.GetZipHandler( handler );
			this.m_fullName = fullName;
			this.m_isRoot = ( fullName.Length == 1 );
		}
		/// <summary>
		/// Gives back the handler reference even when the object was never disposed; the null test
		/// covers a constructor that threw before the handler was set.
		/// </summary>
		~ZippedFolder()
		{
			if ( this.m_zipHandler != null ) {
				ZipHandler.RemoveZipHandler( this.m_zipHandler );
			}
		}

		// ======================================================= AbstractFolder

		/// <summary>
		/// Gets the name of the folder.
		/// </summary>
		/// <value>A string that represents the name of the folder.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		/// <remarks>
		/// If the folder name contained any leading or trailing whitespace,
		/// they are a part of the name. The returned string is never <b>null</b>.
		/// </remarks>
		protected override string DoName
		{
			get
			{
				try {
					// The trailing separator is trimmed first, otherwise GetFileName would return
					// an empty string for "\A\B\".
					string result = Path.GetFileName( this.m_fullName.TrimEnd( Path.DirectorySeparatorChar ) );
					// For the root the trimmed path is empty, and ReplaceNull keeps the result
					// from ever being null.
					return Utils.Strings.StringCheck.ReplaceNull( result );
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					ZipItemHandler itemHandler = GetItemHandler();
					// Renames inside the same parent by building "<parent><value>\"; the handler's
					// own full name is then read back, so m_fullName keeps whatever form the
					// handler stored.
					itemHandler.FullName = ZipHandler.GetParentFullName( this.m_fullName ) + value + Path.DirectorySeparatorChar;
					this.m_fullName = itemHandler.FullName;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets the full name of this folder.
		/// </summary>
		/// <value>
		/// A string that represents the full name of this folder.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		/// <remarks>
		/// The returned string is never <b>null</b>.
		/// </remarks>
		protected override string DoFullName
		{
			get
			{
				try {
					return this.m_fullName;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// A bitwise combination of the FileAttributes flags of this folder.
		/// </summary>
		/// <value>A bitwise combination of the FileAttributes flags.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		/// <remarks>
		/// The <i>Attributes</i> property represents a set of flags that are
		/// stored in the folder's zip header.
		/// The kind of the returned attributes is <i>System.IO</i>'s
		/// native FileAttributes type.
		/// </remarks>
		protected override FileAttributes DoAttributes
		{
			get
			{
				try {
					return GetItemHandler().FileAttributes;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					GetItemHandler().FileAttributes = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Determines whether the item has the <i>CreationDateTime</i>
		/// property.
		/// </summary>
		/// <value>
		/// <b>true</b>, if the item has a valid <i>CreationDateTime</i>
		/// property; otherwise <b>false</b>.
		/// </value>
		protected override bool DoHasCreationDateTime
		{
			get
			{
				// The root has no entry header, so there are no stored timestamps for it.
				if ( this.DoIsRoot ) {
					return false;
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// Gets or changes the creation date and time of this folder.
		/// </summary>
		/// <value>
		/// A DateTime object that represents the local time of folder creation.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		protected override DateTime DoCreationDateTime
		{
			get
			{
				try {
					return GetItemHandler().CreationDateTime;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					GetItemHandler().CreationDateTime = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or changes the last write date and time of this folder.
		/// </summary>
		/// <value>
		/// A <b>DateTime</b> object that represents the local time of the last write.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		protected override DateTime DoLastWriteDateTime
		{
			get
			{
				try {
					return GetItemHandler().LastModifiedDateTime;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					// DateTime.MinValue is taken to mean that no time was given, and the stored
					// time is left as it is.
					if ( value != DateTime.MinValue ) {
						GetItemHandler().LastModifiedDateTime = value;
					}
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Determines whether the item has the <i>LastAccessDateTime</i> stamp.
		/// </summary>
		/// <value>
		/// <b>true</b>, if the item has a valid <i>LastAccessDateTime</i> stamp;
		/// otherwise <b>false</b>.
		/// </value>
		protected override bool DoHasLastAccessDateTime
		{
			get
			{
				if ( this.DoIsRoot ) {
					return false;
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// Gets or changes the last access date and time of this folder.
		/// </summary>
		/// <value>
		/// A DateTime object that represents the local time of the last access.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		protected override DateTime DoLastAccessDateTime
		{
			get
			{
				try {
					return GetItemHandler().LastAccessDateTime;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					GetItemHandler().LastAccessDateTime = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Retrieves the parent ZippedFolder of the current ZippedFolder.
		/// Returns a <b>null</b> reference if invoked on the root folder.
		/// </summary>
		/// <value>
		/// The parent ZippedFolder of the current ZippedFolder.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		protected override AbstractFolder DoParentFolder
		{
			get
			{
				try {
					if ( this.IsRoot ) {
						return null;
					}

					// A parent of length one is the archive root, so a ZipArchive is returned for
					// it instead of a plain folder.
					string parentFullName = ZipHandler.GetParentFullName( this.m_fullName );
					if ( parentFullName.Length == 1 ) {
						return new ZipArchive( this.m_zipHandler );
					} else {
						return new ZippedFolder( this.m_zipHandler, parentFullName );
					}
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Retrieves the root folder of the current folder.
		/// </summary>
		/// <value>The root of the current folder.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the file does not exist or could not be
		/// created.
		/// </exception>
		protected override AbstractFolder DoRootFolder
		{
			get
			{
				try {
					return new ZipArchive( this.m_zipHandler );
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Retrieves whether the folder exists in the file system.
		/// </summary>
		/// <value>
		/// <b>true</b> if the folder exists in the file system, otherwise
		/// <b>false</b>.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		protected override bool DoExists
		{
			get
			{
				try {
					// The archive is re-read before the check, so the answer reflects changes made
					// to the file from outside this object.
					FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession( this, null );
					this.m_zipHandler.Refresh( session );
					return GetItemHandler().Exists;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Retrieves an array of files and subfolders contained in the current folder.
		/// </summary>
		/// <returns>FileSystemItem[]: An array of files and subfolders contained in the current folder.</returns>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		protected override FileSystemItem[] DoGetChildItems( FileSystemEventsSession session )
		{
			try {
				ICollection<ZipItemHandler> childHandlers = GetItemHandler().ChildItems;
				List<FileSystemItem> result = new List<FileSystemItem>( childHandlers.Count );
				foreach ( ZipItemHandler child in childHandlers ) {
					// Entries that are known to the handler but do not exist are skipped.
					if ( child.Exists ) {
						if ( child.IsFolder ) {
							result.Add( new ZippedFolder( this.m_zipHandler, child.FullName ) );
						} else {
							result.Add( new ZippedFile( this.m_zipHandler, child.FullName ) );
						}
					}
				}
				return result.ToArray();
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}

		/// <summary>
		/// Returns a file of this folder.
		/// </summary>
		/// <param name="session">The current event-session.</param>
		/// <param name="fileName">The name of the file to return. (Including the relative path to this folder.)</param>
		/// <returns>AbstractFile</returns>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This method does not check if the file really exists or not.
		/// </remarks>
		protected override AbstractFile DoGetFile( FileSystemEventsSession session, string fileName )
		{
			try {
				// Plain string concatenation; m_fullName already ends with a separator, so
				// fileName should be relative and should not start with one.
				return new ZippedFile( this.m_zipHandler, this.m_fullName + fileName );
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}
		
		/// <summary>
		/// Returns a subfolder of this folder.
		/// </summary>
		/// <param name="session">The current event-session.</param>
		/// <param name="folderName">The name of the folder to return. (Including the relative path to this folder.)</param>
		/// <returns>AbstractFolder</returns>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This method does not check if the folder really exists or not.
		/// </remarks>
		protected override AbstractFolder DoGetFolder( FileSystemEventsSession session, string folderName )
		{
			try {
				string newFullName;
				// An empty name returns this folder itself rather than a name with a doubled
				// separator.
				if ( folderName.Length == 0 ) {
					newFullName = this.m_fullName;
				} else {
					newFullName = this.m_fullName + folderName + Path.DirectorySeparatorChar;
				}
				
				return new ZippedFolder( this.m_zipHandler, newFullName );
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}
		
		/// <summary>
		/// Creates a folder.
		/// </summary>
		/// <param name="session">The event-session that represents the current operation.</param>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or the folder already exists or could not be
		/// created.
		/// </exception>
		protected internal override void DoCreate( FileSystemEventsSession session )
		{
			try {
				// Uses the public Exists, which refreshes the archive first, so the check is
				// against the current contents.
				if ( this.Exists ) {
					throw new ItemAlreadyExistsException( this );
				}
			
				// Parent folders are not created on demand; callers have to create them in order
				// from the top down.
				if ( !this.ParentFolder.Exists )  {
					throw new FileSystemInternalException( "An unexpected attempt was made to create an item in a folder that does not exist.", this );
				}
			
				this.m_zipHandler.AddRefModify( session );
				try {
					GetItemHandler().Create();
				} finally {
					this.m_zipHandler.ReleaseModify( session );
				}
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}
		
		/// <summary>
		/// Deletes a folder or a file.
		/// </summary>
		/// <param name="session">The event-session that represents the current operation.</param>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		protected internal override void DoDelete( FileSystemEventsSession session )
		{
			try {
				if ( !this.Exists ) {
					throw new ItemDoesNotExistException( this );
				}

				// A read-only folder is refused before the archive is opened for writing.
				if ( ( this.Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly ) {
					throw new ItemIsReadOnlyException( this, null );
				}

				this.m_zipHandler.AddRefModify( session );
				try {
					GetItemHandler().Delete();
				} finally {
					this.m_zipHandler.ReleaseModify( session );
				}
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}
		
		/// <summary>
		/// Refreshes the state of the object.
		/// </summary>
		/// <param name="session">The event-session that represents the current operation.</param>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This method causes the object to re-read file system information for itself
		/// on the next access.
		/// </remarks>
		protected override void DoRefresh( FileSystemEventsSession session )
		{
			try {
				this.m_zipHandler.Refresh( session );
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}

		/// <summary>
		/// Copies or moves this folder to and from a folder defined by its
		/// location and name.
		/// </summary>
		/// <param name="session">The event-session that represents the current operation.</param>
		/// <param name="replaceExistingFiles">
		/// Determines that whether it is OK to overwrite an existing item.
		/// If not (<b>false</b> parameter) and a file or a directory already
		/// exists in the specified name, the method fails.
		/// </param>
		/// <returns>FileSystemItem object that represents the new (copied or moved) folder.</returns>
		/// <remarks>
		/// The zip archive's stream is kept referenced until the operation is ended.
		/// </remarks>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid, or an exception was occurred during the operation.
		/// </exception>
		protected override FileSystemItem ListCopyTo( FileSystemEventsSession session, bool replaceExistingFiles )
		{
			// Keeps the archive stream open for the whole recursive copy, so each child does not
			// reopen the file.
			this.m_zipHandler.AddRefStream( session );
			try {
				return base.ListCopyTo( session, replaceExistingFiles );
			} finally {
				this.m_zipHandler.ReleaseStream( session, null );
			}
		}

		/// <summary>Checks that a DateTime stamp is valid.</summary>
		/// <param name="value">The value to check.</param>
		protected override void EnsureDateIsValid( DateTime value )
		{
			// Accept any kind of DateTime stamp
		}
		
		/// <summary>
		/// Determines whether a FileSystemItem refers to the same item as
		/// the current FileSystemItem.
		/// </summary>
		/// <param name="target">The target item to check.</param>
		/// <returns>
		/// <b>true</b>, if the objects refer to the same item; otherwise <b>false</b>.
		/// </returns>
		/// <remarks>
		/// This function does not throw any exceptions.
		/// </remarks>
		public override bool IsSameAs( FileSystemItem target )
		{
			if ( target == null ) {
				return false;
			}

			ZippedFolder folder = target as ZippedFolder;
			// Two items are the same only when they share a handler instance and have identical
			// full names; the comparison is case-sensitive.
			return ( ( folder != null )
				&& ( this.m_zipHandler == folder.m_zipHandler )
				&& ( this.m_fullName == folder.m_fullName )
			);
		}

		/// <summary>
		/// Determines whether the specified path is rooted or not.
		/// </summary>
		/// <param name="path">The path.</param>
		protected override bool IsPathRooted( string path )
		{
			// Every path handed to this folder is treated as relative to it.
			return false;
		}

		/// <summary>
		/// Copies the comment to a zipped target and then lets the base copy the other properties.
		/// A failure to set the comment is ignored so that the copy itself still succeeds.
		/// </summary>
		protected override void DoApplyPropertiesTo( FileSystemEventsSession session, FileSystemItem targetItem )
		{
			try {
				ZippedFolder zippedTargetFolder = targetItem as ZippedFolder;
				if ( zippedTargetFolder != null ) {
					try {
						zippedTargetFolder.Comment = this.Comment;
					} catch ( FileSystemException ) {
					}
				} else {
					ZippedFile zippedTargetFile = targetItem as ZippedFile;
					if ( zippedTargetFile != null ) {
						try {
							zippedTargetFile.Comment = this.Comment;
						} catch ( FileSystemException ) {
						}
					}
				}
			} catch ( Exception except ) {
				throw PrepareException( except );
			}

			// No Exceptions in the base
			base.DoApplyPropertiesTo( session, targetItem );
		}
		
		// ================================== Private declarations and accessors

		internal ZipItemHandler GetItemHandler()
		{
			// A null handler here means the handler state is broken, so it is reported as an
			// internal error rather than as a missing item.
			ZipItemHandler result = this.m_zipHandler.GetItemHandler( this.m_fullName );
			if ( result == null ) {
				throw new FileSystemInternalException( "The main ZipHandler did not return a valid ZipItemHandler." );
			}
			return result;
		}
		
		/// <summary>
		/// Fills in the archive file and the item on a FileSystemException when they are missing,
		/// turns NotSupportedException into a file system error, and wraps any exception that is
		/// not public in an internal error.
		/// </summary>
		private Exception PrepareException( Exception except )
		{
			FileSystemException fileSystemException = except as FileSystemException;
			if ( fileSystemException != null ) {
				ZipException zipException = except as ZipException;
				if ( ( zipException != null ) && ( zipException.ZipFile == null ) ) {
					zipException.ZipFile = this.m_zipHandler.LastZipFile;
				}
				if ( fileSystemException.Item == null ) {
					fileSystemException.Item = this;
				}
				return fileSystemException;
			} else if ( except is NotSupportedException ) {
				return new FileSystemNotSupportedException( this, except );
			} else if ( Utils.Exceptions.ExceptionFilter.IsPublicException( except ) )  {
				return except;
			} else {
				return new FileSystemInternalException( this, except );
			}
		}
	}
}
