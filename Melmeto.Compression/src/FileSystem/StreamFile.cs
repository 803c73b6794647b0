namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.IO;

	/// <summary>
	/// Represents a file within a file system that is backed by a stream.
	/// </summary>
	public class StreamFile : AbstractFile
	{
		private string m_name = string.Empty;
		private Stream m_stream;
		private FileAttributes m_attributes = FileAttributes.Normal;
		private DateTime m_creationDateTime = DateTime.Now;
		private DateTime m_lastWriteDateTime = DateTime.Now;
		private DateTime m_lastAccessDateTime = DateTime.Now;
		private int m_readRef;
		private int m_writeRef;
		private SingleFileFolder m_parentFolder;

		/// <summary>
		/// Initializes a new instance of the StreamFile class with a given stream.
		/// </summary>
		/// <param name="stream">
		/// The stream that this file is backed by.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="stream"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <remarks>
		/// <para>
		/// The name of the StreamFile is generated automatically and differs in each instance.
		/// </para>
		/// </remarks>
		public StreamFile(Stream stream)
		{
			if(stream == null)
			{
				throw new ArgumentNullException("stream", "The stream parameter cannot be null. You must provide a valid stream.");
			}

			// Seekable streams are wrapped in a WindowStream, while non-seekable streams are kept
			// as given, so Size and the seek calls further down only apply to the seekable case.
			if(stream.CanSeek)
			{
				m_stream = new Melmeto.Compression.Utils.Streams.WindowStream(stream);
			}
			else
			{
				m_stream = stream;
			}

			// The automatic name comes from the instance hash code, so two instances can still end
			// up with the same name. Nothing checks for that.
			m_name = "SF" + this.GetHashCode();

			// Every StreamFile gets its own SingleFileFolder as parent, so FullName and RootFolder
			// are resolved through that private folder.
			m_parentFolder = new SingleFileFolder(this);
		}

		/// <summary>
		/// Initializes a new instance of the StreamFile class with a given name and stream.
		/// </summary>
		/// <param name="stream">
		/// The stream that this file is backed by.
		/// </param>
		/// <param name="name">
		/// The name of the stream file.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="stream"/> is a null reference (Nothing in Visual Basic), or
		/// </para>
		/// <para>
		/// The length of <paramref name="name"/> is 0, or
		/// </para>
		/// <para>
		/// <paramref name="name"/> is a null reference (Nothing in Visual Basic)
		/// </para>
		/// </exception>
		public StreamFile(Stream stream, string name)
		{
			// The stream is checked before the name. If both are bad, the caller sees the stream
			// error.
			if(stream == null)
			{
				throw new ArgumentNullException("stream", "The stream parameter cannot be null. You must provide a valid stream.");
			}

			if(name == null || name.Length == 0)
			{
				throw new ArgumentNullException("name", "The name parameter cannot be empty or null. You must provide a valid name.");
			}

			if(stream.CanSeek)
			{
				m_stream = new Melmeto.Compression.Utils.Streams.WindowStream(stream);
			}
			else
			{
				m_stream = stream;
			}

			m_name = name;

			m_parentFolder = new SingleFileFolder(this);
		}

		/// <summary>
		/// Gets or sets the name of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The name of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is a null reference (Nothing in Visual Basic), or
		/// <paramref name="value"/> is a zero-length <see cref="string"/>
		/// </exception>
		protected override string DoName
		{
			get { return m_name; }
			set
			{
				if(value == null || value.Length == 0)
				{
					throw new ArgumentNullException("name", "The name parameter cannot be empty or null. You must provide a valid name.");
				}
				m_name = value;
			}
		}

		/// <summary>
		/// Gets the absolute name of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The absolute name of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <remarks>
		/// <para>
		/// Different file systems have different directory separator characters, for example Windows based file systems use the backslash (“\”) character while UNIX-based file systems use the forward slash (“/”) character. You can use Melmeto.Compression.FileSystem.AbstractFileSystem.DirectorySeparatorChar to retrieve the directory separator character for the current file system.
		/// </para>
		/// </remarks>
		protected override string DoFullName
		{
			// The parent folder's full name is assumed to already end with a separator, because
			// the name is appended directly.
			get { return ParentFolder.FullName + Name; }
		}

		/// <summary>
		/// Gets or sets the attributes, such as <see cref="FileAttributes.ReadOnly"/>, of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The attributes of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <remarks>
		/// <para>
		/// If the Melmeto.Compression.FileSystem.StreamFile is currently opened for writing you cannot set the <see cref="FileAttributes.ReadOnly"/> attribute to true. Attempting to do so will cause a <see cref="FileSystemException"/> to be thrown.
		/// </para>
		/// </remarks>
		protected override FileAttributes DoAttributes
		{
			get { return m_attributes; }
			set
			{
				// Only adding ReadOnly is refused while a writer is open. Clearing it, or changing
				// any other flag, is always allowed.
				if((value & FileAttributes.ReadOnly) == FileAttributes.ReadOnly && m_writeRef > 0)
				{
					throw new FileSystemException("A StreamFile cannot be set read-only while it is opened for writing");
				}

				m_attributes = value;
			}
		}

		/// <summary>
		/// Gets or sets the creation time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The creation time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <seealso cref="AbstractFileSystem.CreationDateTime"/>
		protected override DateTime DoCreationDateTime
		{
			get { return m_creationDateTime; }
			set { m_creationDateTime = value; }
		}

		/// <summary>
		/// Gets or sets the last write time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The last write time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <seealso cref="AbstractFileSystem.LastWriteDateTime"/>
		protected override DateTime DoLastWriteDateTime
		{
			get { return m_lastWriteDateTime; }
			set { m_lastWriteDateTime = value; }
		}

		/// <summary>
		/// Gets or sets the last access date and time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The last access date and time of the Melmeto.Compression.FileSystem.StreamFile.
		/// </value>
		/// <seealso cref="AbstractFileSystem.LastAccessDateTime"/>
		protected override DateTime DoLastAccessDateTime
		{
			get { return m_lastAccessDateTime; }
			set { m_lastAccessDateTime = value; }
		}

		/// <summary>
		/// Gets the Melmeto.Compression.FileSystem.StreamFile's parent folder.
		/// </summary>
		/// <value>
		/// The parent folder.
		/// </value>
		protected override AbstractFolder DoParentFolder
		{
			get { return m_parentFolder; }
		}

		/// <summary>
		/// Gets the Melmeto.Compression.FileSystem.StreamFile's root folder.
		/// </summary>
		/// <value>
		/// The root folder of the Melmeto.Compression.FileSystem.StreamFile's parent folder.
		/// </value>
		protected override AbstractFolder DoRootFolder
		{
			get { return ParentFolder.RootFolder; }
		}

		/// <summary>
		/// Gets a value indicating whether the Melmeto.Compression.FileSystem.StreamFile is backed by a valid stream.
		/// </summary>
		/// <value>
		/// true if the Melmeto.Compression.FileSystem.StreamFile exists (backed by a valid stream); otherwise, false.
		/// </value>
		/// <remarks>
		/// <para>
		/// Once the Melmeto.Compression.FileSystem.StreamFile is deleted, it will no longer exist (since it will no longer be backed by a valid stream).
		/// </para>
		/// </remarks>
		protected override bool DoExists
		{
			// Existence means only that the stream reference is non-null. DoDelete clears it, and
			// nothing in this class sets it again.
			get { return !(m_stream == null); }
		}

		/// <summary>
		/// Gets whether the Melmeto.Compression.FileSystem.StreamFile is batch updateable. Always returns a null refernce (Nothing in Visual Basic).
		/// </summary>
		/// <value>
		/// A null refernce (Nothing in Visual Basic).
		/// </value>
		/// <returns>
		/// A null refernce (Nothing in Visual Basic).
		/// </returns>
		protected override Melmeto.Compression.FileSystem.IBatchUpdateable BatchUpdateable
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the size of the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <value>
		/// The size of the Melmeto.Compression.FileSystem.StreamFile, or -1 if the backing stream cannot seek.
		/// </value>
		/// <exception cref="ItemDoesNotExistException">
		/// The Melmeto.Compression.FileSystem.StreamFile does not exist.
		/// </exception>
		protected override long DoSize
		{
			get
			{
				if(!Exists)
				{
					throw new ItemDoesNotExistException(this);
				}

				// A non-seekable stream has no reliable Length, so callers must be ready for -1
				// instead of an exception.
				if(m_stream.CanSeek)
				{
					return m_stream.Length;
				}

				// Return -1 if length cannot be obtained from the backing
				// stream
				return -1;
			}
		}	
	
		/// <summary>
		/// Updates the Melmeto.Compression.FileSystem.StreamFile after it has been externally changed.
		/// </summary>
		/// <param name="session">
		/// The session for current operation.
		/// </param>
		/// <exception cref="ItemDoesNotExistException">
		/// The Melmeto.Compression.FileSystem.StreamFile does not exist.
		/// </exception>
		protected override void DoRefresh(FileSystemEventsSession session)
		{
			if(!Exists)
			{
				throw new ItemDoesNotExistException(this);
			}
		}

		/// <summary>
		/// Deletes the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <param name="session">The session for current operation.
		/// </param>
		/// <exception cref="ItemDoesNotExistException">
		/// The Melmeto.Compression.FileSystem.StreamFile does not exist.
		/// </exception>
		/// <exception cref="ItemIsReadOnlyException">
		/// The <see cref="DoAttributes"/> of the Melmeto.Compression.FileSystem.StreamFile marks it as <see cref="FileAttributes.ReadOnly"/>.
		/// </exception>
		protected internal override void DoDelete(FileSystemEventsSession session)
		{
			if(!Exists)
			{
				throw new ItemDoesNotExistException(this);
			}

			// A read-only file cannot be deleted. The backing stream is dropped, not closed or
			// disposed.
			if((Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new ItemIsReadOnlyException(this);
			}

			m_stream = null;
		}

		/// <summary>
		/// Creates the Melmeto.Compression.FileSystem.StreamFile.
		/// </summary>
		/// <param name="session">The session for current operation.
		/// </param>
		/// <remarks>
		/// <para>
		/// The Melmeto.Compression.FileSystem.StreamFile is created automatically once the stream that backs it is created. However, once the Melmeto.Compression.FileSystem.StreamFile is deleted you cannot recreate it.
		/// </para>
		/// </remarks>
		protected internal override void DoCreate(FileSystemEventsSession session)
		{
			// Creation always fails: with ItemAlreadyExists while the stream is present, and with
			// NotSupported after deletion.
			if(Exists)
			{
				throw new ItemAlreadyExistsException(this);
			}
			throw new FileSystemNotSupportedException("You cannot recreate a StreamFile once it is destroyed.", this);
		}

		/// <summary>
		/// Determines whether the specified Melmeto.Compression.FileSystem.FileSystemItem is this same Melmeto.Compression.FileSystem.StreamFile instance.
		/// </summary>
		/// <param name="target">
		/// The item to compare.
		/// </param>
		/// <returns>
		/// true if the specified Melmeto.Compression.FileSystem.FileSystemItem is this instance; otherwise, false.
		/// </returns>
		public override bool IsSameAs(FileSystemItem target)
		{
			// Identity is by reference only. Two StreamFiles over the same stream are not the same
			// item.
			return target == this;
		}

		/// <summary>
		/// Always returns true, as stream files cannot contain relative paths.
		/// </summary>
		/// <param name="path">
		/// A Melmeto.Compression.FileSystem.StreamFile path.
		/// </param>
		/// <returns>
		/// true.
		/// </returns>
		protected override bool IsPathRooted(string path)
		{
			return true;
		}

		/// <summary>
		/// Opens the Melmeto.Compression.FileSystem.StreamFile for reading.
		/// </summary>
		/// <param name="session">
		/// The session for current operation.
		/// </param>
		/// <param name="share"></param>
		/// <returns>
		/// A stream that wraps the stream that backs the Melmeto.Compression.FileSystem.StreamFile and allows it to be used in read mode. The returned stream does not provide write, or seek capabilities.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The <paramref name="share"/> option is ignored when using a StreamFile.
		/// </para>
		/// </remarks>
		protected override Stream DoOpenRead(FileSystemEventsSession session, FileShare share)
		{
			if(!Exists)
			{
				throw new ItemDoesNotExistException(this);
			}

			// The checks run in this order, so an unreadable stream is reported before any
			// open-count conflict.
			if(!m_stream.CanRead)
			{
				throw new FileSystemNotSupportedException("The attached stream does not support reading.", this);
			}

			// Only one reader or one writer may be open at a time, tracked by m_readRef and
			// m_writeRef, because every view shares one backing stream and its position.
			if(m_writeRef > 0)
			{
				throw new FileSystemNotSupportedException("Cannot read and write at the same time from a StreamFile.", this);
			}

			if(m_readRef > 0)
			{
				throw new FileSystemNotSupportedException("Cannot open a StreamFile for reading more than once at a time.", this);
			}

			// If we can seek, set the position to the beginning
			if(m_stream.CanSeek)
			{
				m_stream.Seek(0, SeekOrigin.Begin);
			}

			Melmeto.Compression.Utils.Streams.MemoryHandlerStream returnStream =
				new Melmeto.Compression.Utils.Streams.MemoryHandlerStream(m_stream, true, false);

			// The count is raised only after the wrapper is built, so a failure in the constructor
			// does not leave the file locked.
			m_readRef++;

			// The handler decrements the count when the wrapper closes. A wrapper that is never
			// closed keeps the file locked for good.
			returnStream.ClosingStream +=new Melmeto.Compression.Utils.Streams.ClosingStreamEventHandler(OnClosingStream);

			return returnStream;
		}

		/// <summary>
		/// Opens the Melmeto.Compression.FileSystem.StreamFile for writing.
		/// </summary>
		/// <param name="session">
		/// The session for current operation.
		/// </param>
		/// <param name="overwrite">
		/// Whether the the Melmeto.Compression.FileSystem.StreamFile should be overwritten.
		/// </param>
		/// <param name="share"></param>
		/// <returns>
		/// A stream that wraps the stream that backs the Melmeto.Compression.FileSystem.StreamFile and allows it to be used in write mode. The returned stream does not provide read capabilities.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The <paramref name="share"/> option is ignored when using a StreamFile.
		/// </para>
		/// </remarks>
		protected override Stream DoOpenWrite(FileSystemEventsSession session, bool overwrite, FileShare share)
		{
			if(!Exists)
			{
				throw new ItemDoesNotExistException(this);
			}

			// Read-only is checked before the stream's own CanWrite, so the item-level exception
			// wins.
			if((Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				throw new ItemIsReadOnlyException(this);
			}

			if(!m_stream.CanWrite)
			{
				throw new FileSystemNotSupportedException("The attached stream does not support writing.", this);
			}

			if(m_readRef > 0)
			{
				throw new FileSystemNotSupportedException("Cannot read and write at the same time from a StreamFile.", this);
			}

			if(m_writeRef > 0)
			{
				throw new FileSystemNotSupportedException("Cannot open a StreamFile for writing more than once at a time.", this);
			}

			if(m_stream.CanSeek)
			{
				if(overwrite)
				{
					// Truncation is best-effort. Streams that refuse SetLength are written over in
					// place, and earlier data past the new end can remain.
					try
					{
						m_stream.Seek(0, SeekOrigin.Begin);

						m_stream.SetLength(0);

						m_stream.Flush();
					}
					catch
					{
						// Ignore
					}
				}
				else
				{
					// By setting the position to the end, if the user starts
					// writing at the end the operation won't fail
					m_stream.Seek(0, SeekOrigin.End);
				}
			}

			Melmeto.Compression.Utils.Streams.MemoryHandlerStream returnStream =
				new Melmeto.Compression.Utils.Streams.MemoryHandlerStream(m_stream, false, true);

			m_writeRef++;

			returnStream.ClosingStream +=new Melmeto.Compression.Utils.Streams.ClosingStreamEventHandler(OnClosingStream);

			return returnStream;
		}

		/// <summary>
		/// Readers and writers never coexist, so a positive read count means the closing stream
		/// must be the reader. Otherwise it is taken to be the writer.
		/// </summary>
		private void OnClosingStream(object sender, EventArgs args)
		{
			if(m_readRef > 0)
			{
				m_readRef--;
			}
			else
			{
				m_writeRef--;
			}
		}
	}
}
