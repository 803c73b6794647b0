/*
 * Keeps one in-memory file's content in a MemoryStream and hands out wrapper streams for either
 * reading or writing, one at a time. OpenRead and OpenWrite check the m_readRef and m_writeRef
 * counters, position or replace the buffer, and subscribe OnClosingStream to the wrapper's
 * ClosingStream event. That handler lowers the matching counter and stamps the access and write
 * times. Create must run before either open call, because it allocates the buffer; Delete drops
 * the buffer again, and Size then reports 0.
 */
namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.IO;
	using Melmeto.Compression.Utils.Streams;

	internal class MemoryFileHandler : MemoryHandler
	{
		/// <summary>
		/// Null until Create runs and again after Delete; OpenRead and OpenWrite both call into it
		/// directly, so Create has to come first.
		/// </summary>
		private MemoryStream m_stream;
		/// <summary>
		/// Number of open read wrappers; the checks in OpenRead and OpenWrite keep it at 0 or 1 and
		/// never above 0 while m_writeRef is.
		/// </summary>
		private int m_readRef;
		private int m_writeRef;

		public MemoryFileHandler(MemoryFolderHandler parent, string name) : base (parent, name)
		{
		}

		/// <summary>
		/// Creates a <seealso cref="MemoryFileHandler"/> with a generated name.
		/// </summary>
		public MemoryFileHandler(MemoryFolderHandler parent) : base(parent, String.Empty)
		{
			// ForceName accepts this only because the base constructor was given String.Empty; a
			// hash code of 1234 gives "MF1234.dat".
			ForceName("MF" + this.GetHashCode() + ".dat");
		}

		/// <summary>
		/// Destructor. Disposes of all the resources used by a MemoryFile.
		/// </summary>
		~MemoryFileHandler()
		{
			if (m_stream != null)
			{
				m_stream.SetLength(0);
				m_stream.Close();
				m_stream = null;
			}
		}


		#region properties

		public override string FullName
		{
			// Parent.FullName already ends with a separator, so appending the name directly gives,
			// for example, "RAM5:\docs\a.txt".
			get { return Parent.FullName + Name; }
		}

		public override System.IO.FileAttributes Attributes
		{
			get { return base.Attributes; }
			set 
			{
				// Only turning ReadOnly on is checked against open writers; clearing it or
				// changing other flags always goes through.
				if ((value & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
				{
					if (m_writeRef > 0)
					{
						throw new FileSystemException("A MemoryFile cannot be set read-only while it is opened for writing");
					}
				}
				base.Attributes = value;
			}
		}
		
		
		public long Size
		{
			get
			{
				if (m_stream == null)
				{
					return 0;
				} 
				else 
				{
					return m_stream.Length;
				}
			}
		}

		#endregion

		public override void Create()
		{
			m_exists = true;
			m_stream = new MemoryStream();

			DateTime now = DateTime.Now;

			// A timestamp the caller preset and flagged as known is kept; the others get the same
			// current time.
			if(!KnowsCreationTime)
			{
				this.CreationDateTime  = now;
			}
			if(!KnowsLastAccessTime)
			{
				this.LastAccessDateTime = now;
			}
			if(!KnowsLastWriteTime)
			{
				this.LastWriteDateTime = now;
			}
			// All four flags are cleared so a later Create stamps fresh times unless the caller
			// presets them again.
			KnowsAttributes = false;
			KnowsCreationTime = false;
			KnowsLastAccessTime = false;
			KnowsLastWriteTime = false;		
		}

		public override void Delete()
		{
			m_exists = false;
			// MinValue is the same "unknown" value the base constructor starts with.
			this.CreationDateTime = DateTime.MinValue;
			this.LastAccessDateTime = DateTime.MinValue;
			this.LastWriteDateTime = DateTime.MinValue;
			if (m_stream != null)
			{
				m_stream.SetLength(0);
				m_stream.Close();
				m_stream = null;
			}
		}


		public Stream OpenRead(FileShare share)
		{
			if (m_writeRef > 0)
			{
				throw new NotSupportedException("Cannot read and write from a MemoryFile.");
			}

			if (m_readRef > 0)
			{
				throw new NotSupportedException("Cannot open a MemoryFile for reading more than once at a time.");
			}

			// Rewinds the shared buffer, since an earlier write leaves its position at the end.
			m_stream.Seek(0, SeekOrigin.Begin);
			MemoryHandlerStream stream = new MemoryHandlerStream(m_stream, true, false);
			m_readRef++;
			stream.ClosingStream += new ClosingStreamEventHandler(OnClosingStream);
			return stream;
		}

		public Stream OpenWrite(bool overwrite, FileShare share)
		{
			if (m_readRef > 0)
			{
				throw new NotSupportedException("Cannot read and write from a MemoryFile.");
			}

			if (m_writeRef > 0)
			{
				throw new NotSupportedException("Cannot open a MemoryFile for writing more than once at a time.");
			}

			// Overwrite replaces the buffer with an empty one; otherwise writing appends after the
			// current end.
			if (overwrite)
			{
				m_stream.Close();
				m_stream = new MemoryStream();
			}
			else
			{
				m_stream.Seek(0, SeekOrigin.End);
			}
			MemoryHandlerStream stream = new MemoryHandlerStream(m_stream, false, true);
			m_writeRef++;
			stream.ClosingStream += new ClosingStreamEventHandler(OnClosingStream);
			return stream;
		}

		/// <summary>
		/// Read and write wrappers are never open together, so a positive m_readRef means a reader
		/// is closing, which updates only LastAccessDateTime; otherwise it is the writer, which
		/// updates both access and write times.
		/// </summary>
		private void OnClosingStream(object sender, System.EventArgs args)
		{
			DateTime now = DateTime.Now;

			if (m_readRef > 0)
			{
				m_readRef--;
				if (m_readRef <= 0)
				{
					this.LastAccessDateTime = now;
				}
				return;
			}

			m_writeRef--;
			if (m_writeRef <= 0)
			{
				this.LastAccessDateTime = now;
				this.LastWriteDateTime = now;
			}
		}
	}
}
