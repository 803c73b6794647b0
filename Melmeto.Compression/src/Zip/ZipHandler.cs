namespace Melmeto.Compression.Zip
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.IO;
	using System.Threading;
	using Melmeto.Compression.Compression;
	using Melmeto.Compression.FileSystem;
	using Melmeto.Compression.Utils.Exceptions;
	using Melmeto.Compression.Utils.Streams;
	using Melmeto.Compression.Zip.Sfx;

	/// <summary>
	/// Only Dirty makes Release save. Clean and CloseEnough do not.
	/// </summary>
	internal enum Dirtiness
	{
		Clean,
		CloseEnough, //nearly clean, but the date may have to be set and that should not trigger a reset
		Dirty
	}

	/// <summary>
	/// A zip handler object keeps all the information needed to read and write zip files.
	/// Multiple ZipItems encapsulate the same ZipHandler if they are related to the same zip file.
	/// </summary>
	internal sealed class ZipHandler : IDisposable
	{
		#region Member variables

		bool m_disposed = false;
		static HybridDictionary mg_zipHandlerTable = new HybridDictionary();

		/// <summary>
		/// Counts owners of this handler in the static table. This is separate from
		/// m_totalRefCount, which counts operations in progress.
		/// </summary>
		int m_referenceCount = 1; //start at one because the creator of this handler keeps a reference.
		/// <summary>
		/// Starts at MaxValue so that the first Refresh always sees a change.
		/// </summary>
		DateTime m_lastWriteTime = DateTime.MaxValue;

		int m_totalRefCount; //the reference is kept if this file is opened in any way.
		int m_modifyRefCount; //the reference is kept only during modification of any kind.

		AbstractFile m_zipFile; //zip file serving as starting point
		long m_lastSize = 0; //last size of zipFile

		Dirtiness m_dirty = Dirtiness.Clean;

		SortedList<string, ZipItemHandler> m_itemHandlers =
			new SortedList<string, ZipItemHandler>(StringComparer.OrdinalIgnoreCase);

		EndHeader m_endHeader;

		int m_folderCount; //count for folders
		int m_fileCount; //count for files
		long m_compressedSizeTotal; //size for files
		long m_uncompressedSizeTotal; //size for files

		string m_defaultDecryptionPassword = string.Empty; //default decryption for use with files in the zip file
		string m_defaultEncryptionPassword = string.Empty; //default encryption for use with files in the zip file
		EncryptionMethod m_defaultEncryptionMethod = EncryptionMethod.Compatible; //default for use with files in the zip file
		int m_defaultEncryptionStrength = 256; //default for use with files in the zip file

		CompressionMethod m_defaultCompressionMethod = CompressionMethod.Deflated; //default for use with files in the zip file
		CompressionLevel m_defaultCompressionLevel = CompressionLevel.Normal; //default for use with files in the zip file

		Sfx.SfxPrefix m_sfxPrefix;

		// Split details

		long m_splitSize; //default of zero means do not split
		SplitNameFormat m_splitNameFormat;
		/// <summary>
		/// Split format of the parts currently on disk. m_splitNameFormat is the format used by the
		/// next save.
		/// </summary>
		SplitNameFormat m_activeSplitNameFormat;
		bool m_allowSpanning; //allow spanning explicitly

		Stack<Stream> m_cachedStreams = new Stack<Stream>(); //any cached stream for this archive
		AbstractFile m_cachedFile; //cache file if the original streams are not seekable
		bool m_preventStreams; //true while writing to disk, stream are checked-in before and all operations are blocked
		int m_openStreams; //remembers how many streams are open

		/// <summary>
		/// uint.MaxValue means no part has been chosen since the last reset.
		/// </summary>
		uint m_currentDisk = uint.MaxValue; //how many the current zip file is
		AbstractFile m_currentFile; //the current file being written to
		List<Stream> m_busyStreams = new List<Stream>(); //keeps the list of busy streams

		static AbstractFolder mg_defaultTempFolder = new DiskFolder(Path.GetTempPath());
		AbstractFolder m_tempFolder; //temporary folder, used to store intermediate files

		static ExtraHeaderList mg_availableExtraHeaders = new ExtraHeaderList();
		static ExtraHeaderList mg_defaultExtraHeaders = new ExtraHeaderList();

		#endregion

		static ZipHandler()
		{
			UnicodeExtraHeader unicodeHeader = new UnicodeExtraHeader();
			FileTimesExtraHeader fileTimesHeader = new FileTimesExtraHeader();
			ExtendedTimeStampExtraHeader extendedTimeStampHeader = new ExtendedTimeStampExtraHeader();
			Zip64ExtraHeader zip64Header = new Zip64ExtraHeader();
			AesExtraHeader aesHeader = new AesExtraHeader();
			UTF8FilenameExtraHeader utf8FilenameHeader = new UTF8FilenameExtraHeader();
			UTF8CommentExtraHeader utf8CommentHeader = new UTF8CommentExtraHeader();

			mg_availableExtraHeaders.Add(unicodeHeader);
			mg_availableExtraHeaders.Add(fileTimesHeader);
			mg_availableExtraHeaders.Add(extendedTimeStampHeader);
			mg_availableExtraHeaders.Add(zip64Header);
			mg_availableExtraHeaders.Add(aesHeader);
			mg_availableExtraHeaders.Add(utf8FilenameHeader);
			mg_availableExtraHeaders.Add(utf8CommentHeader);

			// The same instances are shared with the available list. Zip64, AES and extended
			// timestamp headers are available but not applied by default.
			mg_defaultExtraHeaders.Add(unicodeHeader);
			mg_defaultExtraHeaders.Add(fileTimesHeader);
			mg_defaultExtraHeaders.Add(utf8FilenameHeader);
			mg_defaultExtraHeaders.Add(utf8CommentHeader);
		}

		#region Public properties

		/// <summary>
		/// Gets or sets the comment stored in the header that ends the zip file.
		/// </summary>
		public string ZipComment
		{
			get
			{
				CheckIfDisposed();

				return m_endHeader.ZipComment;
			}
			set
			{
				CheckIfDisposed();

				FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

				// The modify reference makes the final ReleaseModify save a changed comment when
				// nothing else holds the archive.
				AddRefModify(session);
				try
				{
					if (m_endHeader.ZipComment != value)
					{
						m_endHeader.ZipComment = value;
						Dirty = Dirtiness.Dirty;
					}
				}
				finally
				{
					ReleaseModify(session);
				}
			}
		}

		/// <summary>
		/// Gets or sets the default decryption password used to (de)crypt files in this zip file.
		/// </summary>
		public string DefaultDecryptionPassword
		{
			get
			{
				return m_defaultDecryptionPassword;
			}
			set
			{
				m_defaultDecryptionPassword = value;
			}
		}

		/// <summary>
		/// Gets or sets the default encryption password used to (de)crypt files in this zip file.
		/// </summary>
		public string DefaultEncryptionPassword
		{
			get
			{
				return m_defaultEncryptionPassword;
			}
			set
			{
				m_defaultEncryptionPassword = value;
			}
		}

		/// <summary>
		/// Gets or sets the default encryption method used to (de)crypt files in this zip file.
		/// </summary>
		/// <exception cref="ArgumentException">The value is not one of the labeled encryption types.</exception>
		public EncryptionMethod DefaultEncryptionMethod
		{
			get
			{
				return m_defaultEncryptionMethod;
			}
			set
			{
				if (!Enum.IsDefined(typeof (EncryptionMethod), value))
				{
					throw new ArgumentException("Unknown encryption method.");
				}

				m_defaultEncryptionMethod = value;
			}
		}

		/// <summary>
		/// Gets or sets the default encryption strength to use to (de)crypt the files in this zip file.
		/// </summary>
		/// <exception cref="ArgumentException">The value is not one the sizes 128, 192 or 256.</exception>
		public int DefaultEncryptionStrength
		{
			get
			{
				return m_defaultEncryptionStrength;
			}
			set
			{
				switch (value)
				{
					case 128:
					case 192:
					case 256:
						m_defaultEncryptionStrength = value;
						break;
					default:
						throw new ArgumentException("Invalid encryption strength. Possible values are 128, 192 and 256.");
				}
			}
		}

		/// <summary>
		/// Gets or sets the default compression method used to compress files in this zip file.
		/// </summary>
		public CompressionMethod DefaultCompressionMethod
		{
			get
			{
				return m_defaultCompressionMethod;
			}
			set
			{
				m_defaultCompressionMethod = value;
			}
		}

		/// <summary>
		/// Gets or sets the compression level used to compress files in this zip file.
		/// </summary>
		public CompressionLevel DefaultCompressionLevel
		{
			get
			{
				return m_defaultCompressionLevel;
			}
			set
			{
				m_defaultCompressionLevel = value;
			}
		}

		/// <summary>
		/// Gets the total folder count.
		/// </summary>
		public int FolderCount
		{
			get
			{
				CheckIfDisposed();

				return m_folderCount;
			}
		}

		/// <summary>
		/// Gets the total file count.
		/// </summary>
		public int FileCount
		{
			get
			{
				CheckIfDisposed();

				return m_fileCount;
			}
		}

		/// <summary>
		/// Gets the total compressed size of all parts of the zip file.
		/// </summary>
		public long CompressedSizeTotal
		{
			get
			{
				CheckIfDisposed();

				return m_compressedSizeTotal;
			}
		}

		/// <summary>
		/// Gets the total uncompressed size of all files in the zip file.
		/// </summary>
		public long UncompressedSizeTotal
		{
			get
			{
				CheckIfDisposed();

				return m_uncompressedSizeTotal;
			}
		}

		public Dirtiness Dirty
		{
			get
			{
				CheckIfDisposed();

				return m_dirty;
			}
			set
			{
				CheckIfDisposed();

				m_dirty = value;
			}
		}

		/// <summary>
		/// Gets or sets the current SFX prefix.
		/// </summary>
		public SfxPrefix SfxPrefix
		{
			get
			{
				CheckIfDisposed();

				return m_sfxPrefix;
			}
			set
			{
				CheckIfDisposed();

				FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

				AddRefModify(session);
				try
				{
					if (m_sfxPrefix != value)
					{
						// The old prefix is unsubscribed first so its later edits no longer mark
						// this archive dirty.
						ClearSfxPrefix();
						SetSfxPrefix(value);

						Dirty = Dirtiness.Dirty;
					}
				}
				finally
				{
					ReleaseModify(session);
				}
			}
		}

		/// <summary>
		/// Gets or sets how big each part of the zip file should be.
		/// </summary>
		public long SplitSize
		{
			get
			{
				CheckIfDisposed();

				return m_splitSize;
			}
			set
			{
				CheckIfDisposed();

				if (value < 0)
				{
					ThrowException.ThrowArgumentOutOfRangeException("SplitSize", value, 
						"The split size cannot be less than zero.");
				}

				m_splitSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the format to use when naming split zip files.
		/// </summary>
		public SplitNameFormat SplitNameFormat
		{
			get
			{
				CheckIfDisposed();

				return m_splitNameFormat;
			}
			set
			{
				CheckIfDisposed();

				if (!Enum.IsDefined(typeof (SplitNameFormat), value))
				{
					throw new ArgumentException("Unknown split name format value.", "SplitNameFormat");
				}

				m_splitNameFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets whether allowing a file to spill over to another part.
		/// This option only applies when writing.
		/// </summary>
		public bool AllowSpanning
		{
			get
			{
				CheckIfDisposed();

				return m_allowSpanning;
			}
			set
			{
				CheckIfDisposed();

				m_allowSpanning = value;
			}
		}

		/// <summary>
		/// Gets the zip file that is currently written to. That file might not exist.
		/// </summary>
		public AbstractFile CurrentZipFile
		{
			get
			{
				CheckIfDisposed();

				return m_currentFile;
			}
		}

		/// <summary>
		/// Gets the disk number of the current zip file. A value of uint.MaxValue indicates
		/// that this handler has not been refreshed since its creation and the CurrentZipFile
		/// has not been assigned yet.
		/// </summary>
		public uint CurrentDiskNumber
		{
			get
			{
				CheckIfDisposed();

				return m_currentDisk;
			}
		}

		/// <summary>
		/// Gets the zip file that ends the span of this file. This property
		/// is used as a key to this handler in the static handler table.
		/// </summary>
		public AbstractFile LastZipFile
		{
			get
			{
				CheckIfDisposed();

				return m_zipFile;
			}
		}

		/// <summary>
		/// Gets the disk number of the last zip file. A value of uint.MaxValue indicates
		/// that this handler has not been refreshed since its creation and the LastZipFile
		/// has not been assigned yet.
		/// </summary>
		public uint LastDiskNumber
		{
			get
			{
				CheckIfDisposed();

				if (m_endHeader == null)
				{
					return uint.MaxValue; //not refreshed yet
				}
				else
				{
					return m_endHeader.DiskNumber;
				}
			}
		}

		/// <summary>
		/// Gets or sets the default folder to use for temporary files.
		/// </summary>
		/// <exception cref="ArgumentNullException">The value is null.</exception>
		public static AbstractFolder DefaultTempFolder
		{
			get
			{
				return mg_defaultTempFolder;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("DefaultTempFolder");
				}
				mg_defaultTempFolder = value;
			}
		}

		/// <summary>
		/// Gets or sets the folder to use for temporary files.
		/// </summary>
		/// <exception cref="ArgumentNullException">The value is null.</exception>
		public AbstractFolder TempFolder
		{
			get
			{
				CheckIfDisposed();

				return m_tempFolder;
			}
			set
			{
				CheckIfDisposed();

				if (value == null)
				{
					throw new ArgumentNullException("TempFolder");
				}
				m_tempFolder = value;
			}
		}

		/// <summary>
		/// Gets all extra headers currently recognized by this assembly.
		/// </summary>
		public static ExtraHeaderList AvailableExtraHeaders
		{
			get
			{
				return mg_availableExtraHeaders;
			}
		}

		/// <summary>
		/// Gets the list of default extra headers that will be applied when no extra fields are specified.
		/// By default the sequence contains the unicode, file times, UTF-8 file name and UTF-8 comment extra headers.
		/// </summary>
		/// <value>The default extra fields used when none are specified on a zip item.</value>
		public static ExtraHeaderList DefaultExtraHeaders
		{
			get
			{
				return mg_defaultExtraHeaders;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Increments the total reference counter.
		/// </summary>
		public void AddRef(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			m_totalRefCount++;
		}

		/// <summary>
		/// Increments the modify reference counter and the total reference counter.
		/// If it is the first modification to occur after the last zip flush, items are refreshed.
		/// This should not be called again without calling ReleaseModify first.
		/// </summary>
		public void AddRefModify(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			AddRef(session);
			try
			{
				// Refreshes only when modification begins, not on nested modifications.
				if (m_modifyRefCount == 0)
				{
					//the archive was not being modified before, but now is: refresh
					Refresh(session);
				}
				m_modifyRefCount++;
			}
			catch
			{
				// The total reference taken above is given back if refreshing fails.
				Release(session);
				throw;
			}
		}

		/// <summary>
		/// Increments the open stream counter and the total reference counter.
		/// If it is the first read operation, process prepares for reading.
		/// This should not be called once more without calling ReleaseStream first.
		/// </summary>
		public void AddRefStream(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			if (m_preventStreams)
			{
				throw new ZipIOException("The zip file is being updated and cannot be open.");
			}

			AddRef(session);
			try
			{
				if (++m_openStreams == 1)
				{
					PrepareForReading();
				}
			}
			catch
			{
				m_openStreams--;
				Release(session);
				throw;
			}
		}

		/// <summary>
		/// Decrements the total reference counter when it is not zero.
		/// If the ZipHandler count is zero and this is the right moment, triggers saving.
		/// </summary>
		public void Release(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			if (m_totalRefCount == 0)
			{
				throw new InvalidOperationException("Release was called once more than AddRef. Both calls should always match.");
			}

			// Only the drop to zero while Dirty saves the archive, so the last Release after any
			// change commits it. With no other references held, one property set on a dirty
			// archive leads straight into Flush.
			if (--m_totalRefCount == 0 && Dirty == Dirtiness.Dirty)
			{
				// The count is raised back to one during Flush so that the AddRef/Release pairs
				// inside it (OpenRead, ReleaseStream, Refresh, ChangeDisk) never bring it to zero
				// again and re-enter Flush.
				m_totalRefCount++;
				try
				{
					Flush(session);
				}
				finally
				{
					m_totalRefCount--;
				}
			}
		}

		/// <summary>
		/// Decrements the total reference counter and the modify reference counter.
		/// If the ZipHandler count is zero and this is the right moment, triggers saving.
		/// </summary>
		public void ReleaseModify(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			if (m_modifyRefCount == 0)
			{
				throw new InvalidOperationException("ReleaseModify was called once more than AddRefModify. Both calls should always match.");
			}

			try
			{
				--m_modifyRefCount;
			}
			finally
			{
				Release(session);
			}
		}

		/// <summary>
		/// Decrements open stream and total reference counters.
		/// When the last stream is closed, any caches are cleared.
		/// </summary>
		public void ReleaseStream(FileSystemEventsSession session, Stream stream)
		{
			CheckIfDisposed();

			if (m_openStreams == 0)
			{
				throw new InvalidOperationException("ReleaseStream was called once more than AddRefStream. Both calls should always match.");
			}

			try
			{
				//a released stream is kept for later reads
				if (stream != null)
				{
					// A released stream leaves the busy list and is kept for the next read.
					m_busyStreams.Remove(stream);
					m_cachedStreams.Push(stream);
				}

				//clear the cache if this is the last reader
				if (--m_openStreams == 0)
				{
					// The last reader closing closes every cached stream, so no file stays open
					// between operations.
					while (m_cachedStreams.Count > 0)
					{
						m_cachedStreams.Pop().Close();
					}
				}
			}
			finally
			{
				Release(session);
			}
		}

		/// <summary>
		/// Lock the archive to prevent any work on streams.
		/// </summary>
		public void PreventStreams()
		{
			if (m_preventStreams)
			{
				FileSystemInternalException ex = new FileSystemInternalException("An attempt was made to lock the ZipHandler when it is already locked.");
				throw ex;
			}
			if (m_busyStreams.Count > 0)
			{
				//no streams should be in use when the zip file is changed
				ZipIOException ex = new ZipIOException("An attempt was made to change disks while another file is open in the ZipArchive.");
				throw ex;
			}

			m_preventStreams = true;

			while (m_cachedStreams.Count > 0)
			{
				m_cachedStreams.Pop().Close();
			}

			// The copy is dropped because the parts are about to change.
			if (m_cachedFile != null)
			{
				if (m_cachedFile.Exists)
				{
					m_cachedFile.Delete();
				}
				
				m_cachedFile = null;
			}
		}

		/// <summary>
		/// Unlock the archive blocked with a prior call to PreventStreams.
		/// </summary>
		public void AllowStreams(bool reading)
		{
			if (!m_preventStreams)
			{
				FileSystemInternalException ex = new FileSystemInternalException("An attempt was made to unlock the ZipHandler when it is already unlocked.");
				throw ex;
			}
			
			try
			{
				if (reading)
				{
					PrepareForReading();
				}
			}
			finally
			{
				// The lock is always lifted, even if preparing for reading throws.
				m_preventStreams = false;
			}
		}

		/// <summary>
		/// Updates all properties.
		/// Call this after only after all associated streams have been released.
		/// </summary>
		public void Refresh(FileSystemEventsSession session)
		{
			//do nothing if refresh is not needed
			if (LastDiskNumber != uint.MaxValue && LastDiskNumber != CurrentDiskNumber)
			{
				//a file is modified just now and it no longer ends on the same disk: do not refresh
				return;
			}

			// Precedence over the checks below: a refresh would discard unsaved changes.
			if (m_modifyRefCount > 0)
			{
				//write mode is on and the zip file cannot be opened unless it is saved
				return;
			}

			if (m_openStreams > 0)
			{
				//a read stream is already open and it would not be able to read the EndHeader
				return;
			}

			// Defaults to refreshing when the file's time or size cannot be read.
			bool doRefresh = true;

			//see if refresh is actually needed because the underlying zip file is changed
			try
			{
				if (m_zipFile.Exists)
				{
					//keep original info to verify refresh is needed
					m_zipFile.Refresh(); //required for accurate LastWriteDateTime
					// The archive is reread only when its write time or size changed since the
					// last load. The initial DateTime.MaxValue forces the first load.
					doRefresh = (m_lastWriteTime != m_zipFile.LastWriteDateTime || m_lastSize != m_zipFile.Size);
				}
			}
			catch
			{
			}

			try
			{
				//if there is no refresh, don't bother to execute this method
				if (doRefresh)
				{
					ResetContents();

					ZipStream stream = null;

					// An empty or missing file, or one that cannot be opened for reading, is
					// treated as a new, empty archive.
					if (m_zipFile.Exists && m_zipFile.Size != 0) //the Exists check is due to splitting and changing numbers
					{
						try
						{
							stream = OpenRead(session);
						}
						catch (FileSystemNotSupportedException) { }
					}

					if (stream == null)
					{
						m_endHeader = new EndHeader();
						m_currentDisk = uint.MaxValue;

						//add a handler for root; never persists so a root header will never be included in saving
						GetItemHandler(Path.DirectorySeparatorChar.ToString());

						try
						{
							// Size 0 and the current time let the next Refresh notice once the
							// file is written.
							m_lastSize = 0;
							m_lastWriteTime = m_zipFile.LastWriteDateTime;
						}
						catch
						{
						}
					}
					else
					{
						BinaryReader reader = new BinaryReader(stream);
						try
						{
							ReadEndHeader(reader, stream);

							try
							{
								m_lastSize = m_zipFile.Size;
								m_lastWriteTime = m_zipFile.LastWriteDateTime;
							}
							catch
							{
							}

							ReadCentralDirectory(session, reader, stream);
						}
						finally
						{
							reader.Close();
						}
					}
				}
			}
			catch (FileSystemIOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
			catch (IOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
		}

		/// <summary>
		/// Opens the zip file with the current settings for reading.
		/// </summary>
		public ZipStream OpenRead(FileSystemEventsSession session)
		{
			Stream baseStream = RawOpenRead(session);

			try
			{
				return new ZipStream(session, this, baseStream);
			}
			catch
			{
				ReleaseStream(session, baseStream);
				throw;
			}
		}

		/// <summary>
		/// Opens the base zip file with the current CurrentZipFile settings for reading.
		/// This method allows for a cache that makes subsequent reads faster.
		/// </summary>
		public Stream RawOpenRead(FileSystemEventsSession session)
		{
			AddRefStream(session);

			Stream stream = null;

			try
			{
				if (m_cachedStreams.Count == 0)
				{
					if (m_cachedFile != null)
					{
						stream = m_cachedFile.OpenRead(session.Events, session.UserData);
					}
					else
					{
						stream = CurrentZipFile.OpenRead(session.Events, session.UserData);
					}
				}
				else
				{
					stream = m_cachedStreams.Pop();
					// A reused stream is rewound so callers always start at offset 0.
					stream.Seek(0, SeekOrigin.Begin);
				}
			}
			catch
			{
				// The stream may still be null here. ReleaseStream then only undoes the counters.
				ReleaseStream(session, stream);
				throw;
			}

			// Only streams handed out are busy, and PreventStreams refuses to run while any are.
			m_busyStreams.Add(stream);

			return stream;
		}

		/// <summary>
		/// Opens the zip file with the current settings for writing.
		/// </summary>
		public ZipStream OpenWrite(FileSystemEventsSession session)
		{
			// If spanning has been set then the zip file is in pkzip span mode.
			bool pkSplit = SplitSize > 0 || (CurrentDiskNumber > 0 && CurrentDiskNumber != uint.MaxValue);

			// A fresh end header is built from the current one, so the old values stay available
			// while it is rewritten.
			m_endHeader = new EndHeader(m_endHeader);

			if (pkSplit)
			{
				// Split when a split size is set or the archive already ends on a disk past 0.
				// Writing then starts on disk 0 through the disk-required event.
				ChangeDisk(session as ZipEventsSession, 0, DiskRequiredReason.Updating);
			}
			else
			{
				m_currentFile = m_zipFile;
				m_currentDisk = 0;
			}

			return new ZipStream(session, this);
		}

		/// <summary>
		/// Notify the client that the disk is changed and which disk is next.
		/// </summary>
		public void ChangeDisk(ZipEventsSession session, uint diskNumber, DiskRequiredReason reason)
		{
			// Throws if any stream is busy. Cached streams on the old part are closed before the
			// part changes.
			PreventStreams();
			
			try
			{
				DiskRequiredAction action = DiskRequiredAction.Fail;

				// Without a known split format, only an update of disk 0 proceeds by default.
				// Anything else fails unless an event handler sets Continue.
				if (m_activeSplitNameFormat != SplitNameFormat.None || 
					(reason == DiskRequiredReason.Updating && CurrentDiskNumber == 0))
				{
					action = DiskRequiredAction.Continue;
				}

				//keep asking
				DiskRequiredEventArgs args = new DiskRequiredEventArgs(reason,
					GetSplitFile(LastZipFile, LastDiskNumber, diskNumber, m_activeSplitNameFormat),
					(int) diskNumber + 1, SplitSize, action);

				// While reading, this repeats until the handler supplies an existing file or sets
				// Fail. For other reasons, the first answer is accepted. With a null session a
				// missing file throws on the second pass.
				while (true)
				{
					if (session != null)
					{
						session.OnDiskRequired(args);
					}

					//did we hit the cancel button?
					if (args.Action == DiskRequiredAction.Fail)
					{
						throw new ZipIOException("The required disk was not inserted or the required zip file part was not provided.");
					}

					//clamp split size to the actual value
					if (args.SplitSize != m_splitSize)
					{
						// A split size returned by the handler replaces the handler's own setting
						// for the rest of the write.
						m_splitSize = args.SplitSize;
					}

					if (reason != DiskRequiredReason.Reading || args.ZipFile.Exists)
					{
						m_currentFile = args.ZipFile;
						m_currentDisk = diskNumber;
						break;
					}
					else
					{
						//File not found - asked again
						args.Action = DiskRequiredAction.Fail;
					}
				}
			}
			finally
			{
				// Streams are unlocked even on failure. Reading resumes on the new part only when
				// the reason was Reading.
				AllowStreams(reason == DiskRequiredReason.Reading);
			}
		}

		/// <summary>
		/// Get a zip handler that is already created with ZipHandler.GetZipHandler or
		/// create one if it does not exist yet.
		/// The handler will be refreshed providing the file ist not new.
		/// </summary>
		/// <param name="zipFile"></param>
		public static ZipHandler GetZipHandler(FileSystemEventsSession session, AbstractFile zipFile)
		{
			if (zipFile == null)
			{
				throw new ArgumentNullException("zipFile");
			}
			
			//deduce the split name format and update the zip file to the last split part
			SplitNameFormat nameFormat = DeduceSplitNameFormat(ref zipFile);

			//search the dictionary of zip handlers
			object key = zipFile;
			
			lock (mg_zipHandlerTable.SyncRoot)
			{
				if (mg_zipHandlerTable.Contains(key))
				{
					//already have it, just count it one more time and return it
					ZipHandler handler = (ZipHandler)mg_zipHandlerTable[key];
					
					handler.AddHandlerReference();
					
					return handler;
				}
				else
				{
					// A new handler starts with a reference count of one for this caller, so no
					// AddHandlerReference is needed.
					ZipHandler handler = new ZipHandler(session, zipFile, nameFormat);
					mg_zipHandlerTable.Add(key, handler);

					// Refreshed inside the lock, so no other caller gets the handler before its
					// directory is loaded.
					try
					{
						handler.Refresh(session);
					}
					catch
					{
						mg_zipHandlerTable.Remove(key);
						handler.Dispose();
						throw;
					}
					
					return handler;
				}
			}
		}

		/// <summary>
		/// Increments the reference counter of the item to allow it to be about to be moved.
		/// This is to be used only in Item.Move().
		/// </summary>
		public static ZipHandler GetZipHandler(ZipHandler handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}
			
			lock (mg_zipHandlerTable.SyncRoot)
			{
				object key = handler.LastZipFile;

				if (!mg_zipHandlerTable.Contains(key))
				{
					throw new FileSystemInternalException("Missing ZipHandler in main table.");
				}

				handler.AddHandlerReference();
				return handler;
			}
		}

		/// <summary>
		/// Removes the old zip file to zip handler mapping and substitues a new key.
		/// This is to be used only in Item.Move().
		/// </summary>
		public static void UpdateZipHandlerKey(ZipHandler handler, AbstractFile oldZipFile, AbstractFile newZipFile)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}
			if (oldZipFile == null)
			{
				throw new ArgumentNullException("oldZipFile");
			}
			if (newZipFile == null)
			{
				throw new ArgumentNullException("newZipFile");
			}

			object key = oldZipFile;

			lock (mg_zipHandlerTable.SyncRoot)
			{
				if (!mg_zipHandlerTable.Contains(key))
				{
					throw new FileSystemInternalException("Missing ZipHandler in main table.");
				}

				ZipHandler check = (ZipHandler) mg_zipHandlerTable[key];
				if (check != handler)
				{
					throw new FileSystemInternalException("Invalid ZipHandler in main table.");
				}

				// Removed before adding, so old and new keys may be equal without Add failing.
				mg_zipHandlerTable.Remove(key);

				key = newZipFile;
				mg_zipHandlerTable.Add(key, handler);
			}
		}

		/// <summary>
		/// Decrements the reference counter of the item to permit it to clean up.
		/// </summary>
		public static void RemoveZipHandler(ZipHandler handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}
			// A disposed handler is no longer in the table and is ignored.
			if (handler.m_disposed)
			{
				return;
			}

			object key = handler.LastZipFile;

			lock (mg_zipHandlerTable.SyncRoot)
			{
				if (!mg_zipHandlerTable.Contains(key))
				{
					throw new FileSystemInternalException("Missing ZipHandler in main table.");
				}

				ZipHandler check = (ZipHandler) mg_zipHandlerTable[key];
				if (check != handler)
				{
					throw new FileSystemInternalException("Invalid ZipHandler in main table.");
				}

				// Removed and disposed only when the last owner lets go.
				if (handler.ReleaseHandlerReference())
				{
					mg_zipHandlerTable.Remove(key);
					handler.Dispose();
				}
			}
		}

		public static string GetParentFullName(string fullName)
		{
			try
			{
				// Trailing separators are ignored, e.g. "\a\b\" and "\a\b" both give "\a\", and
				// "\a" gives "\". The root itself must not be passed; GetItemHandler guards by
				// length.
				return Path.GetDirectoryName(fullName.TrimEnd(Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			}
			catch (PathTooLongException e)
			{
				throw new FileSystemIOException("The parent's full name is too long for item : " + fullName, null, e);
			}
		}

		public ZipItemHandler GetItemHandler(string fullName)
		{
			if (m_itemHandlers.ContainsKey(fullName))
			{
				return m_itemHandlers[fullName];
			}

			ZipItemHandler itemHandler = new ZipItemHandler(this, fullName);

			// Missing parents are created recursively up to the root, whose one-character name
			// stops the recursion.
			if (fullName.Length > 1)
			{
				ZipItemHandler parent = GetItemHandler(GetParentFullName(fullName));
				
				parent.AddChild(itemHandler);
			}
		
			m_itemHandlers.Add(fullName, itemHandler);

			return itemHandler;
		}

		/// <summary>
		/// Adds a new existing ItemHandler during load or update. Item MUST exist to avoid root reentrance!
		/// </summary>
		/// <param name="item"></param>
		public void AddItemHandler(ZipItemHandler item)
		{
			string fullName = item.FullName;

			// Keys ignore case, so "A.txt" and "a.txt" collide. An existing file or persistent
			// folder forces the new item to be renamed until a free name is found.
			if (m_itemHandlers.ContainsKey(fullName))
			{
				ZipItemHandler t_existing = m_itemHandlers[fullName];

				//rename the new item while the name is taken by an existing item
				while (t_existing != null && t_existing.Exists && (!t_existing.IsFolder || t_existing.FolderPersistent))
				{
					item.IncrementFullName();
					fullName = item.FullName;

					if (m_itemHandlers.ContainsKey(fullName))
					{
						t_existing = m_itemHandlers[fullName];
					}
					else
					{
						t_existing = null;
					}
				}

				// The slot is held by a folder that exists only as a parent. The new item takes
				// over its place and the old handler is removed.
				if (t_existing != null)
				{
					//a folder is merged here
					item.Replace(t_existing);

					//the item handler for the folder is replaced below so remove the obsolete one
					m_itemHandlers.Remove(fullName);
				}
			}

			ZipItemHandler parent = GetItemHandler(ZipHandler.GetParentFullName(fullName));

			parent.AddChild(item);
			m_itemHandlers.Add(fullName, item);
		}

		public void RemoveItemHandler(string fullName)
		{
			if (m_itemHandlers.ContainsKey(fullName))
			{
				m_itemHandlers.Remove(fullName);
			}
		}

		public bool ItemExists(string fullName)
		{
			if (m_itemHandlers.ContainsKey(fullName))
			{
				ZipItemHandler handler = m_itemHandlers[fullName];
				return handler.Exists;
			}
			return false;
		}

		#endregion

		#region Disposer

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ZipHandler()
		{
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				ClearItemHandlers();
				ClearSfxPrefix();

				m_cachedStreams = null;
				m_busyStreams = null;
				m_cachedFile = null;

				m_endHeader = null;
				
				m_disposed = true;
			}
		}

		private void CheckIfDisposed()
		{
			if (m_disposed)
			{
				throw new ObjectDisposedException("ZipHandler", "Cannot access a disposed object.");
			}
		}

		#endregion

		#region ZipHandler

		/// <summary>
		/// Creates a zip handler for the specified file. Using the empty event source is similar to sending to nowhere.
		/// </summary>
		ZipHandler(FileSystemEventsSession session, AbstractFile zipFile, SplitNameFormat splitNameFormat)
		{
			if (zipFile == null)
			{
				throw new ArgumentNullException("zipFile");
			}

			//the initial zip file is always the last zip file before zip handler is actually refreshed
			m_zipFile = zipFile;

			m_currentFile = zipFile;
			m_tempFolder = mg_defaultTempFolder;

			m_splitNameFormat = splitNameFormat;
			m_activeSplitNameFormat = splitNameFormat;
		}

		/// <summary>
		/// Commits changes to disk. All streams should be flushed before this method is called.
		/// Note 1: this resets the modified attribute so things like references or updates are no longer be able to take place.
		/// Note 2: Flush is disallowed once the handler is displosed.
		/// </summary>
		void Flush(FileSystemEventsSession session)
		{
			CheckIfDisposed();

			if (Dirty != Dirtiness.Dirty)
			{
				throw new InvalidOperationException("Cannot call Flush when not dirty.");
			}
			
			ZipEventsSession zipSession = (session as ZipEventsSession);

			try
			{
				// Data of existing files is moved to temporary storage before OpenWrite, because
				// writing replaces the parts it is read from.
				MoveFilesToKeep(session);

				// The old last disk is kept so that surplus parts can be deleted if the new
				// archive has fewer parts.
				uint lastDiskNumber = LastDiskNumber;

				//override name format here to the split format the zip file will have;
				//the original one is still needed to find obsolete parts when deleting
				SplitNameFormat format = m_activeSplitNameFormat;
				// From here on, parts are named in the format chosen for saving. The old format is
				// restored only to locate the obsolete parts.
				m_activeSplitNameFormat = m_splitNameFormat;

				ZipStream stream = OpenWrite(session);
				BinaryWriter writer = new BinaryWriter(stream);

				try
				{
					WriteSfxPrefix(stream);
					WriteZipToStream(session, writer);
				}
				finally
				{
					writer.Close();
				}
				
				//replace the last file
				if (this.SplitNameFormat == SplitNameFormat.PkZip || this.SplitNameFormat == SplitNameFormat.WinZip)
				{
					// For these formats the last part carries the zip file's name, so the part
					// just written is moved over it.
					m_currentFile.MoveTo(m_zipFile, true);
					m_currentFile = m_zipFile;
				}
				else
				{
					// In other formats the last part has its own name, so the table key moves to
					// it and it becomes the zip file.
					UpdateZipHandlerKey(this, m_zipFile, m_currentFile);
					m_zipFile = m_currentFile;
				}

				//clean up extra zip files if we wrote less than we should
				if (LastDiskNumber < lastDiskNumber && lastDiskNumber != uint.MaxValue)
				{
					//temporarily use original splitting specs to find the right name
					m_activeSplitNameFormat = format;

					try
					{
						// Deletes the parts past the new last disk, e.g. old last 4 and new last 2
						// deletes indexes 3 and 4. Failures here are ignored so the save itself
						// still succeeds.
						for (uint i = LastDiskNumber + 1; i <= lastDiskNumber; i++)
						{
							ChangeDisk(zipSession, i, DiskRequiredReason.Deleting);
							try
							{
								m_currentFile.Delete();
							}
							catch { }
						}
					}
					catch {}
					finally
					{
						m_activeSplitNameFormat = m_splitNameFormat;
					}
				}
			}
			catch (FileSystemIOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
			catch (IOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}

			// Marked clean before Refresh, which reloads the directory from the new file.
			m_dirty = Dirtiness.Clean;

			Refresh(session);
		}

		/// <summary>
		/// Prepares this handler for refreshing.
		/// </summary>
		void ResetContents()
		{
			CheckIfDisposed();

			//reset cached info contents
			ClearItemHandlers();
			m_endHeader = null;

			m_currentDisk = uint.MaxValue;

			if (m_cachedFile != null)
			{
				if (m_cachedFile.Exists)
				{
					m_cachedFile.Delete();
				}
				m_cachedFile = null;
			}

			ClearSfxPrefix();
		}

		/// <summary>
		/// Removes all ItemHandlers from cache.
		/// </summary>
		void ClearItemHandlers()
		{
			if (m_itemHandlers == null || m_itemHandlers.Count == 0)
			{
				return;
			}

			foreach (ZipItemHandler itemHandler in m_itemHandlers.Values)
			{
				itemHandler.ClearTempFile();
			}

			m_itemHandlers.Clear();
		}

		static SplitNameFormat DeduceSplitNameFormat(ref AbstractFile zipFile)
		{
			string name = Path.GetFileNameWithoutExtension(zipFile.Name);
			string ext = Path.GetExtension(zipFile.Name);

			//we are really counting on extensions here to deduce the format
			if (ext.Length > 1)
			{
				AbstractFolder folder = zipFile.ParentFolder;
				// For "archive.zip": "archive.z01" means WinZip, "archive.zip.z01" means PkZip,
				// and "archive.z02" without either means this format.
				if (folder.GetFile(name + ext.Substring(0, 2) + "01").Exists)
				{
					return SplitNameFormat.WinZip;
				}
				if (folder.GetFile(zipFile.Name + ext.Substring(0, 2) + "01").Exists)
				{
					return SplitNameFormat.PkZip;
				}

				AbstractFile fileToOpen02 = folder.GetFile(name + ext.Substring(0, 2) + "02");
				if (fileToOpen02.Exists)
				{
					//find the part with the highest number, it is the last file of the span
					bool ok = true;
					
					try
					{
						// A numbered extension such as ".z05" already names one part and is kept.
						// For ".zip", "ip" does not parse and the highest-numbered part is
						// searched for.
						int.Parse(ext.Substring(2));
						ok = false; //the extension is already numbered so there is no need to search for anything
					}
					catch {}

					if (ok)
					{
						AbstractFile[] files = folder.GetFiles(false, name + ext.Substring(0, 2) + "*");

						int max = 2;
						AbstractFile maxFile = fileToOpen02;

						foreach (AbstractFile file in files)
						{
							try
							{
								// For "archive.z10" this reads "10". Names whose suffix does not
								// parse are skipped. The search starts from part 02.
								int check = int.Parse(file.Name.Substring(name.Length + 2));
								if (check > max)
								{
									max = check;
									maxFile = file;
								}
							}
							catch { }
						}

						// The highest part becomes the handler's zip file and so its key in the
						// handler table.
						zipFile = maxFile;
					}
					return SplitNameFormat.XceedZipActiveX;
				}
			}

			return SplitNameFormat.None;
		}

		void ReadCentralDirectory(FileSystemEventsSession session, BinaryReader reader, ZipStream stream)
		{
			CheckIfDisposed();
			
			ZipEventsSession zipSession = (session as ZipEventsSession);

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!stream.CanRead)
			{
				throw new ArgumentException("The stream must be readable.", "stream");
			}
			if (!stream.CanSeek)
			{
				throw new ArgumentException("The stream must be seekable.", "stream");
			}

			//find central directory offset and seek to it
			if (m_endHeader.CentralDiskNumber != stream.DiskNumber)
			{
				stream.ChangeDisk(m_endHeader.CentralDiskNumber, DiskRequiredReason.Reading);
			}

			try
			{
				uint diskNumber = m_endHeader.DiskNumber;
				long offset = m_endHeader.Offset;

				GetItemHandler(Path.DirectorySeparatorChar.ToString()); //add a handler for root; never persists
				
				if (zipSession != null)
				{
					zipSession.InitializeTotalItems((long) m_endHeader.CentralHeadersTotal);
				}

				if (m_endHeader.CentralHeadersTotal > 0)
				{
					diskNumber = m_endHeader.CentralDiskNumber;
					offset = m_endHeader.CentralDirectoryOffset;

					//seek to start of Central Directory
					stream.Seek(m_endHeader.CentralDirectoryOffset, SeekOrigin.Begin);

					string fakeNames = @"\noname" + this.CurrentZipFile.LastWriteDateTime.ToString("yyyyMMddHHmmss");
					int fakeCount = 1;

					for (ulong i = 0; i < m_endHeader.CentralHeadersTotal; i++)
					{
						//read signature and test header for validity
						byte[] signatureReadBytes = reader.ReadBytes(4);
						if (signatureReadBytes.Length != 4)
						{
							throw new InvalidZipStructureException("Could not find a central header where one" +
								" was expected in the zip file.", m_zipFile);
						}

						int signature = BitConverter.ToInt32(signatureReadBytes, 0);
						if (signature != 0x02014b50)
						{
							throw new InvalidZipStructureException("Could not find a central header where one" +
								" was expected in the zip file.", m_zipFile);
						}

						ItemHeader itemHeader = new ItemHeader();

						itemHeader.ReadCentralHeader(reader);

						//give files without a name a generated one
						if (itemHeader.FileName.Length == 0 && !itemHeader.IsFolder)
						{
							// Nameless files get distinct names under a folder built from the
							// archive's last write time, numbered from 1. Nameless folders are not
							// added.
							itemHeader.FileName = fakeNames + @"\noname" + fakeCount;
							fakeCount++;
						}

						if (itemHeader.FileName.Length > 0)
						{
							//remember where first local header is located
							if (diskNumber > itemHeader.LocalHeaderDisk ||
								(diskNumber == itemHeader.LocalHeaderDisk && offset > itemHeader.LocalHeaderOffset))
							{
								// Tracks the lowest (disk, offset) pair among local headers. It
								// starts at the end header's position, so entries can only move it
								// earlier.
								diskNumber = itemHeader.LocalHeaderDisk;
								offset = itemHeader.LocalHeaderOffset;
							}

							//create an item handler
							ZipItemHandler itemHandler = new ZipItemHandler(this, itemHeader);
							AddItemHandler(itemHandler);
						}

						if (zipSession != null)
						{
							zipSession.OnReadingZipItemProgression(m_zipFile);
						}
					}
				}
				
				if (zipSession != null)
				{
					zipSession.OnReadingZipItemCompletion();
				}

				//read SFX prefix if it is found
				if ((diskNumber > 0 || offset > 0)
					&& (diskNumber != 0 || offset != 4))
				{
					// Reached only when the first local header is at neither offset 0 nor offset 4
					// of disk 0, so some bytes come before it. Offset 4 is the 4-byte marker
					// written first for spanned archives, not a prefix. With no entries, the end
					// header's own position marks where the prefix stops. A prefix is read only
					// when the archive ends on disk 0.
					if (m_endHeader.DiskNumber <= 0)
					{
						stream.Seek(0, System.IO.SeekOrigin.Begin);
						SfxPrefix prefix = SfxPrefix.CreateSfxPrefix(stream, offset);
						if (prefix == null)
						{
							throw new FileSystemInternalException("Default prefix could not be created.");
						}

						SetSfxPrefix(prefix);
					}
				}
			}
			catch (FileSystemIOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
			catch (IOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
		}

		void ReadEndHeader(BinaryReader reader, ZipStream stream)
		{
			CheckIfDisposed();

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!stream.CanRead)
			{
				throw new ArgumentException("The stream must be readable.", "stream");
			}
			if (!stream.CanSeek)
			{
				throw new ArgumentException("The stream must be seekable.", "stream");
			}
			
			try
			{
				// Look for the signature at the end of the stream
				stream.Seek(0, SeekOrigin.End);
				StreamSearcher searcher = new StreamSearcher(stream);

				if (!searcher.ReverseFind(EndHeader.Signature))
				{
					throw new InvalidZipStructureException("The zip end header signature " +
						"could not be found in the zip file.", m_zipFile);
				}

				// The reader is positioned at the signature found by the reverse search.
				m_endHeader = new EndHeader(reader);
				// After loading, the current disk is the one holding the end header.
				m_currentDisk = m_endHeader.DiskNumber;

				//read the 64 bit signatures if they are there
				if (m_endHeader.Zip64Format && searcher.ReverseFind(EndHeader.Zip64LocatorSignature, true))
				{
					// Zip64 records are read only when the end header asks for them and a locator
					// is found before it.
					m_endHeader.ReadZip64EndLocator(reader);
					if (m_endHeader.Zip64Format)
					{
						// Change to the CurrentDisk if necessary
						if (m_endHeader.DiskNumber != m_endHeader.Zip64EndHeaderDiskNumber)
						{
							stream.ChangeDisk(m_endHeader.Zip64EndHeaderDiskNumber, DiskRequiredReason.Reading);
						}

						// Locate the Zip64EndHeader
						stream.Seek(m_endHeader.Zip64EndHeaderOffset, SeekOrigin.Begin);
						byte[] signatureReadBytes = reader.ReadBytes(4);
						if (signatureReadBytes.Length != 4)
						{
							throw new InvalidZipStructureException("Could not find a " +
								"Zip64 End Header where one was expected.", m_zipFile);
						}

						int signature = BitConverter.ToInt32(signatureReadBytes, 0);
						if (signature != 0x06064b50)
						{
							throw new InvalidZipStructureException("Could not find a " +
								"Zip64 End Header where one was expected.", m_zipFile);
						}

						m_endHeader.ReadZip64EndHeader(reader);
					}
				}
			}
			catch (FileSystemIOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
			catch (IOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
		}

		#region Writing sequences

		/// <summary>
		/// Folders have no data and are skipped. Progress totals are counted only when byte
		/// progression is requested.
		/// </summary>
		void MoveFilesToKeep(FileSystemEventsSession session)
		{
			ZipEventsSession zipSession = session as ZipEventsSession;

			if (zipSession != null && zipSession.Events.WantsGatheringZipContentByteProgression)
			{
				zipSession.InitializeTotalBytes(CountBytesToKeep());
			}

			session.Events.BeginSubOperation();
			try
			{
				foreach (ZipItemHandler item in m_itemHandlers.Values)
				{
					//there is no need to move folders as they do not have data
					if (item.Exists && !item.IsFolder)
					{
						item.MoveFromZipToTemp(session);
					}
				}
			}
			finally
			{
				session.Events.EndSubOperation();
			}
		}

		//returns the total compressed size of all existing files:
		//used to track progression when copying raw data
		long CountBytesToKeep()
		{
			long result = 0;

			foreach (ZipItemHandler item in m_itemHandlers.Values)
			{
				if (item.Exists && !item.IsFolder)
				{
					result += item.CompressedSize;
				}
			}

			return result;
		}

		void WriteZipToStream(FileSystemEventsSession session, BinaryWriter writer)
		{
			CheckIfDisposed();

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			m_folderCount = 0;
			m_fileCount = 0;
			m_compressedSizeTotal = 0;
			m_uncompressedSizeTotal = 0;

			ZipEventsSession zipSession = session as ZipEventsSession;
			
			try
			{
				//initialize maximum event counters so value from previous operation is erased
				if (zipSession != null)
				{
					long totalItems = 0;
					long totalBytes = 0;

					CalculateTotals(ref totalItems, ref totalBytes);

					zipSession.InitializeTotalItems(totalItems);
					zipSession.InitializeTotalBytes(totalBytes);
				}

				bool spanned = AllowSpanning || SplitSize > 0;

				if (spanned)
				{
					// These 4 bytes are why a first local header at offset 4 of disk 0 is not
					// taken as a prefix when the archive is read back.
					writer.Write(0x08074b50u);
				}
				WriteLocalHeaders(session, writer);

				//write central directory
				if (zipSession != null)
				{
					zipSession.OnBuildingZipItemCompletion();
				}

				// Cleared so values from the previous save are not carried over. The end header is
				// handed to every central header write below.
				m_endHeader.CentralDirectoryOffset = 0;
				m_endHeader.CentralDirectorySize = 0;
				m_endHeader.CentralDiskNumber = 0;
				m_endHeader.CentralHeadersCurrentDisk = 0;
				m_endHeader.CentralHeadersTotal = 0;

				WriteCentralDirectory(writer);

				ZipStream zipStream = writer.BaseStream as ZipStream;

				m_endHeader.DiskNumber = CurrentDiskNumber;
				if (m_endHeader.Zip64Format)
				{
					//Zip64 has to be written before ending header on same disk
					m_endHeader.Zip64EndHeaderDiskNumber = CurrentDiskNumber;
					// Zip64 end records must come before the end header on the same disk. Disk and
					// position are taken just before writing.
					m_endHeader.Zip64EndHeaderOffset = zipStream.Position;

					m_endHeader.WriteZip64EndHeader(zipStream);

					//the header may have spanned to the next disk
					if (m_endHeader.Zip64EndHeaderDiskNumber != CurrentDiskNumber)
					{
						// The record crossed into a new part. It is rewritten from offset 0 of
						// that part, which holds no central headers. The position check makes sure
						// the second write ended where the first did.
						m_endHeader.Zip64EndHeaderDiskNumber = CurrentDiskNumber;
						m_endHeader.CentralHeadersCurrentDisk = 0;
						m_endHeader.Zip64EndHeaderOffset = 0;

						long pos = writer.BaseStream.Position;

						//reproduce on its own disk right away
						writer.Seek(0, System.IO.SeekOrigin.Begin);
						m_endHeader.WriteZip64EndHeader(zipStream);

						//basic sanity tests
						if (m_endHeader.Zip64EndHeaderDiskNumber != CurrentDiskNumber || zipStream.Position != pos)
						{
							throw new FileSystemInternalException("The Zip64 ending header spanned on the last disk and could not be rewritten to the same position.");
						}
					}
				}
				
				m_endHeader.DiskNumber = CurrentDiskNumber;
				m_endHeader.Offset = zipStream.Position;

				m_endHeader.WriteToStream(zipStream);

				// Same rule as for the Zip64 record: a header broken across parts is rewritten
				// whole at the start of the last part.
				if (m_endHeader.DiskNumber != CurrentDiskNumber)
				{
					//we have to update the positions again as in last block for Zip64 EndHeader
					m_endHeader.DiskNumber = CurrentDiskNumber;
					m_endHeader.CentralHeadersCurrentDisk = 0;
					m_endHeader.Offset = 0;

					long pos = zipStream.Position;

					//reproduce on its own disk right away
					writer.Seek(0, System.IO.SeekOrigin.Begin);
					m_endHeader.WriteToStream(zipStream);

					//basic sanity tests
					if (m_endHeader.DiskNumber != CurrentDiskNumber || zipStream.Position != pos)
					{
						throw new FileSystemInternalException("The ending header spanned on the last disk and could not be rewritten to the same position.");
					}
				}
			}
			catch (FileSystemIOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
			catch (IOException e)
			{
				throw new ZipIOException(m_zipFile, e);
			}
		}

		void CalculateTotals(ref long totalItems, ref long totalBytes)
		{
			foreach (ZipItemHandler itemHandler in m_itemHandlers.Values)
			{
				if (itemHandler.Exists)
				{
					// The same filter as WriteLocalHeaders and WriteCentralDirectory, so progress
					// totals match what is written.
					if (itemHandler.IsFolder && !itemHandler.FolderPersistent)
					{
						//non persistent folders are not saved
						continue;
					}

					totalItems++;
					totalBytes += itemHandler.CompressedSize;
				}
			}
		}

		void WriteLocalHeaders(FileSystemEventsSession session, BinaryWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			ZipEventsSession zipSession = session as ZipEventsSession;

			foreach (ZipItemHandler itemHandler in m_itemHandlers.Values)
			{
				if (itemHandler != null && itemHandler.Exists)
				{
					if (itemHandler.IsFolder && !itemHandler.FolderPersistent)
					{
						//non persistent folders are not saved
						continue;
					}

					if (zipSession != null)
					{
						zipSession.OnBuildingZipItemProgression(m_zipFile);
					}

					itemHandler.WriteLocalHeader(session, writer.BaseStream as ZipStream);
				}
			}
		}

		void WriteCentralDirectory(BinaryWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			foreach (ZipItemHandler itemHandler in m_itemHandlers.Values)
			{
				if (itemHandler != null && itemHandler.Exists)
				{
					if (itemHandler.IsFolder && !itemHandler.FolderPersistent)
					{
						//non persistent folders are not saved
						continue;
					}

					itemHandler.WriteCentralHeader(writer.BaseStream as ZipStream, m_endHeader);
				}
			}
		}

		void WriteSfxPrefix(ZipStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!stream.CanWrite)
			{
				throw new ArgumentException("The stream must be writable.", "stream");
			}

			if (m_sfxPrefix == null)
			{
				return;
			}

			// The setting is restored in finally, so local headers written next are never affected
			// by it.
			stream.AllowBreak = false;
			try
			{
				m_sfxPrefix.WriteSfxPrefix(stream);
			}
			finally
			{
				stream.AllowBreak = true;
			}
		}

		#endregion

		void ClearSfxPrefix()
		{
			INotifyChanges notify = m_sfxPrefix;
			if (notify != null)
			{
				notify.Changed -= new ChangedEventHandler(SfxPrefixChanged);
			}
			m_sfxPrefix = null;
		}

		void SetSfxPrefix(SfxPrefix prefix)
		{
			INotifyChanges notify = prefix;
			if (notify != null)
			{
				notify.Changed += new ChangedEventHandler(SfxPrefixChanged);
			}

			m_sfxPrefix = prefix;
		}

		void SfxPrefixChanged(object sender, EventArgs e)
		{
			FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

			// Wrapped in a modify reference so the release afterwards can save the change.
			AddRefModify(session);
			try
			{
				Dirty = Dirtiness.Dirty;
			}
			finally
			{
				ReleaseModify(session);
			}
		}

		AbstractFile GetSplitFile(AbstractFile zipFile, uint lastDiskNumber, uint currentDiskNumber, SplitNameFormat splitNameFormat)
		{
			if (splitNameFormat == SplitNameFormat.None)
			{
				//no split format specified, return the contents of the zip file
				return zipFile;
			}

			string s_zipNameExt = Path.GetFileNameWithoutExtension(zipFile.Name);
			string s_zipExt = Path.GetExtension(zipFile.Name);

			if (s_zipExt == null || s_zipExt.Length < 2)
			{
				//a zip file with no extension is given a default .zip extension
				s_zipExt = ".zip";
			}

			//names are counted from 1, but our indexing starts at zero
			currentDiskNumber++;
			// Both numbers become 1-based for naming, e.g. index 2 names part 3. An unknown last
			// disk (uint.MaxValue) wraps to 0 in unchecked uint arithmetic. The lastDiskNumber !=
			// 0 test below relies on that.
			lastDiskNumber++;

			//the first part of this format is named with a .zip extension
			if (currentDiskNumber == 1 && splitNameFormat == SplitNameFormat.XceedZipActiveX)
			{
				// The first part of this format is always "<name>.zip", whatever the zip file's
				// own extension is.
				s_zipNameExt += ".zip"; //select the proper name
			}
			else
			{
				// With PkZip and WinZip the last part is the zip file itself, e.g. part 5 of 5 is
				// "archive.zip".
				if (lastDiskNumber != 0 && currentDiskNumber == lastDiskNumber)
				{
					if (splitNameFormat == SplitNameFormat.PkZip ||
						splitNameFormat == SplitNameFormat.WinZip)
					{
						//the last part keeps the name of the zip file
						return zipFile;
					}
				}

				if (splitNameFormat == SplitNameFormat.PkZip)
				{
					if (currentDiskNumber > 99)
					{
						// From part 100 on the name becomes "archive.zip.100".
						s_zipNameExt = s_zipNameExt + s_zipExt + "." + currentDiskNumber.ToString("D2"); // name.zip.100
					}
					else
					{
						// For "archive.zip" and part 3 this gives "archive.zip.z03".
						s_zipNameExt = s_zipNameExt + s_zipExt + s_zipExt.Substring(0, 2) + currentDiskNumber.ToString("D2"); // name.zip.z01
					}
				}
				else
				{
					// For "archive.zip" and part 3 this gives "archive.z03".
					s_zipNameExt = s_zipNameExt + s_zipExt.Substring(0, 2) + currentDiskNumber.ToString("D2");
				}
			}

			return zipFile.ParentFolder.GetFile(s_zipNameExt);
		}

		/// <summary>
		/// Adds the reference to the file handler.
		/// </summary>
		void AddHandlerReference()
		{
			m_referenceCount++;
		}

		/// <summary>
		/// Releases the reference to the file handler.
		/// Returns true when all references are removed and the handler can be disposed.
		/// </summary>
		bool ReleaseHandlerReference()
		{
			if (m_referenceCount == 0)
			{
				throw new FileSystemInternalException("Invalid ZipHandler reference count.");
			}

			return (--m_referenceCount == 0);
		}

		/// <summary>
		/// Reopens CurrentFile to get the proper position for reading,
		/// caching it in memory if its stream is not seekable.
		/// </summary>
		void PrepareForReading()
		{
			if (m_cachedFile == null)
			{
				Stream stream = null;

				// A single leftover cached stream is reused instead of opening the part again.
				if (m_cachedStreams.Count == 1)
				{
					stream = m_cachedStreams.Pop();
				}
				else
				{
					stream = CurrentZipFile.OpenRead();
				}

				// Seekable streams are cached as they are. Non-seekable ones are copied in full to
				// a memory file, because reading seeks to the end header and central directory.
				if (stream.CanSeek)
				{
					m_cachedStreams.Push(stream);
				}
				else
				{
					Stream destination = null;
					try
					{
						// Need to create a cache file
						m_cachedFile = new MemoryFile();

						m_cachedFile.Create();

						destination = m_cachedFile.OpenWrite(true);

						// Should not be the case
						if (!destination.CanSeek)
						{
							throw new FileSystemNotSupportedException("Files created in the TempFolder must provide seekable streams.", TempFolder);
						}

						StreamCopy.Copy(stream, destination, -1L);

						//close so we can open once more
						destination.Close();
						// The write stream is closed and a read stream opened on the copy, which
						// then serves all reads until the cache is cleared.
						destination = m_cachedFile.OpenRead();
						m_cachedStreams.Push(destination);
					}
					catch
					{
						if (destination != null)
						{
							destination.Close();
						}

						if (m_cachedFile != null)
						{
							if (m_cachedFile.Exists)
							{
								m_cachedFile.Delete();
							}
							
							m_cachedFile = null;
						}

						throw;
					}
					finally
					{
						stream.Close();
					}
				}
			}
			else
			{
				// If we previously created the cache file
				// We don't need to use the CurrentFile as a source.
				Stream stream = m_cachedFile.OpenRead();
				// Once a copy exists, further readers open it rather than the part.
				m_cachedStreams.Push(stream);
			}
		}

		#endregion
	}
}
