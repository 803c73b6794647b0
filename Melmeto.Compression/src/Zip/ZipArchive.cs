using System;
using System.Collections.Generic;

using Melmeto.Compression;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Dates;
using Melmeto.Compression.Zip.Sfx;

namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// Represents the root folder of a zip file.
	/// </summary>
	public partial class ZipArchive: ZippedFolder, IBatchUpdateable
	{
		/// <summary>
		/// Creates and initializes a new instance of the ZipArchive class
		/// using the specified zip container file.
		/// </summary>
		/// <param name="zipFile">The zip container file.</param>
		/// <exception cref="ArgumentNullException">
		/// The <i>zipFile</i> parameter is <b>null</b>.
		/// </exception>
		public ZipArchive( AbstractFile zipFile )
			: this( FileSystemEvents.Empty, null, zipFile )
		{}
		
		/// <summary>
		/// Gets or sets the comment of the zip archive file.
		/// </summary>
		/// <value>
		/// A string that contains the comment of the zip archive file.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The length of the comment is greater than 65535 characters.
		/// </exception>
		/// <remarks>
		/// The maximum length of the comment is 65535 characters.
		/// </remarks>
		public override string Comment
		{
			get
			{
				try {
					return this.m_zipHandler.ZipComment;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				// The length is checked before the try block, so this ArgumentException is not
				// wrapped; a null value throws NullReferenceException here. The 0xFFFF limit
				// matches the 16-bit length field of the archive comment.
				if ( value.Length > 0xFFFF ) {
					throw new ArgumentException( "The zip comment can not exceed 65535 characters." );
				}
				try {
					this.m_zipHandler.ZipComment = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the default decryption password, when an encrypted
		/// item encountered during the processing of the archive.
		/// </summary>
		/// <value>
		/// The password that can be used for unlocking encrypted items.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual string DefaultDecryptionPassword
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultDecryptionPassword;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultDecryptionPassword = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the default encryption password, if an unencrypted item
		/// is (re)stored.
		/// </summary>
		/// <value>
		/// A string that contains the password used for encryption.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual string DefaultEncryptionPassword
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultEncryptionPassword;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultEncryptionPassword = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the default encryption method of the files of the
		/// zip archive.
		/// </summary>
		/// <value>The encryption method that will be used if an unencrypted file archived.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual EncryptionMethod DefaultEncryptionMethod
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultEncryptionMethod;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultEncryptionMethod = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the default encryption strength of the files of the
		/// zip archive.
		/// </summary>
		/// <value>The encryption strength a.k.a. the key length in bits that will be used if an unencrypted file archived.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual int DefaultEncryptionStrength
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultEncryptionStrength;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultEncryptionStrength = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the default compression method of the files of the
		/// zip archive.
		/// </summary>
		/// <value>
		/// The compression method that will be used if a not yet compressed
		/// file stored in the archive.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual Compression.CompressionMethod DefaultCompressionMethod
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultCompressionMethod;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultCompressionMethod = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the default compression level of the files of the
		/// zip archive.
		/// </summary>
		/// <value>
		/// The compression level that will be used if a file re-compressed.
		/// </value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public virtual Compression.CompressionLevel DefaultCompressionLevel
		{
			get
			{
				try {
					return this.m_zipHandler.DefaultCompressionLevel;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.DefaultCompressionLevel = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the default text encoding of the files of the
		/// zip archive.
		/// </summary>
		/// <value>The encoding used for files.</value>
		/// <remarks>
		/// This property uses the 'General purpose flag' (a.k.a. 'Bit 11
		/// Language encoding flag - EFS').
		/// </remarks>
		public virtual TextEncoding DefaultTextEncoding
		{
			get
			{
				// The root's own item header stores the defaults; the setters change only that
				// flag and do not mark the archive Dirty here.
				ZipItemHandler itemHandler = GetItemHandler();
				return itemHandler.LanguageEncoding ? TextEncoding.Unicode : TextEncoding.Standard;
			}
			set
			{
				ZipItemHandler itemHandler = GetItemHandler();
				itemHandler.LanguageEncoding = ( value == TextEncoding.Unicode );
			}
		}
		
		/// <summary>
		/// Gets or sets the default policy of adding Unicode text encoded
		/// extra headers to the 'unicode' filename (and comment) fields of
		/// the headers.
		/// </summary>
		/// <value>The policy used for files.</value>
		public virtual UnicodeUsagePolicy DefaultUnicodeUsagePolicy
		{
			get
			{
				ZipItemHandler itemHandler = GetItemHandler();
				return itemHandler.UnicodeOnNonASCIIOnly ? UnicodeUsagePolicy.NonASCIIOnly : UnicodeUsagePolicy.Always;
			}
			set
			{
				ZipItemHandler itemHandler = GetItemHandler();
				// Any value other than NonASCIIOnly is stored as Always.
				itemHandler.UnicodeOnNonASCIIOnly = ( value == UnicodeUsagePolicy.NonASCIIOnly );
			}
		}
		
		/// <summary>
		/// Gets the zip archive file.
		/// </summary>
		/// <value>The zip archive file.</value>
		/// <remarks>
		/// This property may differ from the original file specified in the constructor.
		/// </remarks>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public AbstractFile ZipFile
		{
			get
			{
				try {
					return this.m_zipHandler.LastZipFile;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the Self-Extracting Executable prefix of the archive.
		/// </summary>
		/// <value>A SfxPrefix object that represents the  Self-Extracting Executable prefix of the archive.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public SfxPrefix SfxPrefix
		{
			get
			{
				try {
					return this.m_zipHandler.SfxPrefix;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.SfxPrefix = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the expected maximum size of the volumes.
		/// </summary>
		/// <value>The expected maximum size of the volumes.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This property works together with the <see cref="SplitNameFormat" />
		/// property.
		/// </remarks>
		public long SplitSize
		{
			get
			{
				try {
					return this.m_zipHandler.SplitSize;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.SplitSize = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the naming format of the volumes of an archive.
		/// </summary>
		/// <value>The naming format of the volumes.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		/// <remarks>
		/// This property works together with the <see cref="SplitSize" />
		/// property.
		/// </remarks>
		public SplitNameFormat SplitNameFormat
		{
			get
			{
				try {
					return this.m_zipHandler.SplitNameFormat;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.SplitNameFormat = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Determines whether whether the item are allowed to to span
		/// over more than one volume of a multi-volume (spanned/split)
		/// archive.
		/// </summary>
		/// <value><b>true</b> if items allowed to span; otherwise <b>false</b>.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public bool AllowSpanning
		{
			get
			{
				try {
					return this.m_zipHandler.AllowSpanning;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.AllowSpanning = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Gets or sets the default temporary folder.
		/// </summary>
		/// <value>The folder that should be used to store temporary files.</value>
		public static AbstractFolder DefaultTempFolder
		{
			get
			{
				// A process-wide setting that is shared by every archive.
				return ZipHandler.DefaultTempFolder;
			}
			set
			{
				ZipHandler.DefaultTempFolder = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the temporary folder used in an archive.
		/// </summary>
		/// <value>The folder that should be used to store temporary files.</value>
		/// <exception cref="FileSystemException">
		/// The zip file could not be opened, been written or its structure is
		/// corrupt or invalid.
		/// </exception>
		public AbstractFolder TempFolder
		{
			get
			{
				try {
					return this.m_zipHandler.TempFolder;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
			set
			{
				try {
					this.m_zipHandler.TempFolder = value;
				} catch ( Exception except ) {
					throw PrepareException( except );
				}
			}
		}

		/// <summary>Accesses the optional extra headers set as default.</summary>
		public static ExtraHeaders DefaultExtraHeaders
		{
			// Reads and writes the static list shared by all handlers, so a change affects every
			// archive created afterwards. Unlike the per-folder setter, this one also accepts the
			// two UTF8 headers.
			get
			{
				ExtraHeaders result = ExtraHeaders.None;
				foreach ( ExtraHeader extraHeader in ZipHandler.DefaultExtraHeaders ) {
					switch( extraHeader.Signature ) {
						case FileTimesExtraHeader.FileTimesSignature:
							result |= ExtraHeaders.FileTimes;
							break;
						case ExtendedTimeStampExtraHeader.ExtendedTimeStampSignature:
							result |= ExtraHeaders.ExtendedTimeStamp;
							break;
						case UnicodeExtraHeader.UnicodeSignature:
							result |= ExtraHeaders.Unicode;
							break;
						case UTF8FilenameExtraHeader.UTF8FilenameSignature:
							result |= ExtraHeaders.UTF8Filename;
							break;
						case UTF8CommentExtraHeader.UTF8CommentSignature:
							result |= ExtraHeaders.UTF8Comment;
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
				// Any bit outside the five known flags is refused before the list is touched, so
				// an invalid value leaves the defaults unchanged.
				if ( ( value & ( ExtraHeaders.Unicode | ExtraHeaders.FileTimes | ExtraHeaders.ExtendedTimeStamp | ExtraHeaders.UTF8Filename | ExtraHeaders.UTF8Comment ) ) != value ) {
					throw new ArgumentException( "Unknown extra header flag.", "DefaultExtraHeaders" );
				}

				ExtraHeader header = ZipHandler.DefaultExtraHeaders.Find( UnicodeExtraHeader.UnicodeSignature );
				if ( ( value & ExtraHeaders.Unicode ) == ExtraHeaders.Unicode ) {
					if ( header == null ) {
						ZipHandler.DefaultExtraHeaders.Add( new UnicodeExtraHeader() );
					}
				} else {
					if ( header != null ) {
						ZipHandler.DefaultExtraHeaders.Remove( header );
					}
				}

				header = ZipHandler.DefaultExtraHeaders.Find( FileTimesExtraHeader.FileTimesSignature );
				if ( ( value & ExtraHeaders.FileTimes ) == ExtraHeaders.FileTimes ) {
					if ( header == null ) {
						ZipHandler.DefaultExtraHeaders.Add( new FileTimesExtraHeader() );
					}
				} else {
					if ( header != null ) {
						ZipHandler.DefaultExtraHeaders.Remove( header );
					}
				}

				header = ZipHandler.DefaultExtraHeaders.Find( ExtendedTimeStampExtraHeader.ExtendedTimeStampSignature );
				if ( ( value & ExtraHeaders.ExtendedTimeStamp ) == ExtraHeaders.ExtendedTimeStamp ) {
					if ( header == null ) {
						ZipHandler.DefaultExtraHeaders.Add( new ExtendedTimeStampExtraHeader() );
					}
				} else {
					if ( header != null ) {
						ZipHandler.DefaultExtraHeaders.Remove( header );
					}
				}

				header = ZipHandler.DefaultExtraHeaders.Find( UTF8FilenameExtraHeader.UTF8FilenameSignature );
				if ( ( value & ExtraHeaders.UTF8Filename ) == ExtraHeaders.UTF8Filename ) {
					if ( header == null ) {
						ZipHandler.DefaultExtraHeaders.Add( new UTF8FilenameExtraHeader() );
					}
				} else {
					if ( header != null ) {
						ZipHandler.DefaultExtraHeaders.Remove( header );
					}
				}

				header = ZipHandler.DefaultExtraHeaders.Find( UTF8CommentExtraHeader.UTF8CommentSignature );
				if ( ( value & ExtraHeaders.UTF8Comment ) == ExtraHeaders.UTF8Comment ) {
					if ( header == null ) {
						ZipHandler.DefaultExtraHeaders.Add( new UTF8CommentExtraHeader() );
					}
				} else {
					if ( header != null ) {
						ZipHandler.DefaultExtraHeaders.Remove( header );
					}
				}
			}
		}

		/// <summary>
		/// Calls must be paired with EndUpdate; while the modify reference is held, changes are
		/// batched rather than written one by one.
		/// </summary>
		public void BeginUpdate()
		{
			BeginUpdate( FileSystemEvents.Empty, null );
		}
		
		public void BeginUpdate( FileSystemEvents events, object userData )
		{
			if ( events == null ) {
				throw new ArgumentNullException( "events" );
			}

			try {
				FileSystemEventsSession session = events.CreateSession( this, userData );
				// Setting CurrentItem to the archive reports the whole batch against the root.
				session.CurrentItem = this;
				this.m_zipHandler.AddRefModify( session );
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}

		public void EndUpdate()
		{
			EndUpdate( FileSystemEvents.Empty, null );
		}

		public void EndUpdate( FileSystemEvents events, object userData )
		{
			if ( events == null ) {
				throw new ArgumentNullException( "events" );
			}

			try {
				FileSystemEventsSession session = events.CreateSession( this, userData );
				session.CurrentItem = this;
				// Gives back the reference taken in BeginUpdate; the pending changes are
				// presumably written when the last reference goes.
				this.m_zipHandler.ReleaseModify( session );
			} catch ( Exception except ) {
				throw PrepareException( except );
			}
		}

		// ================================== Private declarations and accessors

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
			} else if ( Utils.Exceptions.ExceptionFilter.IsPublicException( except ) )  {
				return except;
			} else {
				return new FileSystemInternalException( this, except );
			}
		}
	}
}
