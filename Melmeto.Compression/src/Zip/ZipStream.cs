using System;
using System.IO;

using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// The stream of the zip file (the current volume) of a <see cref="ZipHandler"/>. Read
	/// streams come from the handler's stream cache and go back to it when closed; a write
	/// stream replaces the zip file's data. Changing disks goes through the handler.
	/// </summary>
	internal class ZipStream : Stream
	{
		private FileSystemEventsSession m_session;
		private ZipHandler m_handler;
		private Stream m_baseStream;
		private bool m_writing;
		private bool m_allowBreak = true;
		private long m_lockedLength = -1;
		private bool m_disposed;

		/// <summary>Wraps a stream opened for reading by <see cref="ZipHandler.RawOpenRead"/>.</summary>
		public ZipStream( FileSystemEventsSession session, ZipHandler handler, Stream baseStream )
		{
			if( handler == null )
				throw new ArgumentNullException( "handler" );
			if( baseStream == null )
				throw new ArgumentNullException( "baseStream" );

			m_session = session;
			m_handler = handler;
			m_baseStream = baseStream;
		}

		/// <summary>Opens the handler's current zip file for writing, replacing its data.</summary>
		public ZipStream( FileSystemEventsSession session, ZipHandler handler )
		{
			if( handler == null )
				throw new ArgumentNullException( "handler" );

			m_session = session;
			m_handler = handler;
			m_writing = true;
			m_baseStream = OpenCurrentFileForWriting();
		}

		private Stream OpenCurrentFileForWriting()
		{
			AbstractFile file = m_handler.CurrentZipFile;
			FileSystemEvents events = ( m_session == null ) ? FileSystemEvents.Empty : m_session.Events;
			object userData = ( m_session == null ) ? null : m_session.UserData;
			return file.OpenWrite( events, userData, true );
		}

		/// <summary>The number (0 based) of the volume this stream is on.</summary>
		public uint DiskNumber
		{
			get { return m_handler.CurrentDiskNumber; }
		}

		/// <summary>While false, a write is never split over two volumes.</summary>
		public bool AllowBreak
		{
			get { return m_allowBreak; }
			set { m_allowBreak = value; }
		}

		/// <summary>Marks the next length bytes as read in one piece (one item's data).</summary>
		public void Lock( long length )
		{
			m_lockedLength = length;
		}

		/// <summary>Moves to another volume of the archive.</summary>
		public void ChangeDisk( uint diskNumber, DiskRequiredReason reason )
		{
			CheckIfDisposed();

			if( m_writing )
			{
				m_baseStream.Close();
				m_handler.ChangeDisk( m_session as ZipEventsSession, diskNumber, reason );
				m_baseStream = OpenCurrentFileForWriting();
			}
			else
			{
				// The handler refuses to change disks while a stream is busy, so this one goes
				// back first and the new volume's stream is taken afterwards.
				Stream old = m_baseStream;
				m_baseStream = null;
				m_handler.AddRef( m_session );
				try
				{
					m_handler.ReleaseStream( m_session, old );
					m_handler.ChangeDisk( m_session as ZipEventsSession, diskNumber, reason );
					m_baseStream = m_handler.RawOpenRead( m_session );
				}
				finally
				{
					m_handler.Release( m_session );
				}
			}
		}

		/// <summary>Writes the bytes on the current volume, whatever its size.</summary>
		public void WriteNoBreak( byte[] buffer, int offset, int count )
		{
			bool allowBreak = m_allowBreak;
			m_allowBreak = false;
			try
			{
				Write( buffer, offset, count );
			}
			finally
			{
				m_allowBreak = allowBreak;
			}
		}

		public override bool CanRead
		{
			get { return !m_disposed && !m_writing && m_baseStream.CanRead; }
		}

		public override bool CanWrite
		{
			get { return !m_disposed && m_writing && m_baseStream.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return !m_disposed && m_baseStream.CanSeek; }
		}

		public override long Length
		{
			get
			{
				CheckIfDisposed();
				return m_baseStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				CheckIfDisposed();
				return m_baseStream.Position;
			}
			set
			{
				CheckIfDisposed();
				m_baseStream.Position = value;
			}
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();
			return m_baseStream.Read( buffer, offset, count );
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();
			m_baseStream.Write( buffer, offset, count );
		}

		public override long Seek( long offset, SeekOrigin origin )
		{
			CheckIfDisposed();
			return m_baseStream.Seek( offset, origin );
		}

		public override void SetLength( long value )
		{
			CheckIfDisposed();
			m_baseStream.SetLength( value );
		}

		public override void Flush()
		{
			CheckIfDisposed();
			m_baseStream.Flush();
		}

		protected override void Dispose( bool disposing )
		{
			if( !m_disposed )
			{
				m_disposed = true;
				if( disposing )
				{
					if( m_writing )
						m_baseStream.Close();
					else if( m_baseStream != null )
						m_handler.ReleaseStream( m_session, m_baseStream );
				}
				m_baseStream = null;
			}
			base.Dispose( disposing );
		}

		private void CheckIfDisposed()
		{
			if( m_disposed )
				throw new ObjectDisposedException( "ZipStream", "Cannot access a stream once it has been closed." );
		}
	}
}
