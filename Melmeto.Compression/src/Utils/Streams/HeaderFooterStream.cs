/*
 * Reads the inner stream while holding back at least ReservedFooter bytes of lookahead in
 * m_buffer, giving callers only the bytes beyond them, so the tail of the inner stream stays
 * unread until GetFooter. The window of buffered bytes is m_buffer from m_bufferStart for
 * m_bufferCount bytes; FillBuffer compacts it to index 0, grows the array when asked for more, and
 * reads until the wanted count or the end. Read uses the current ReservedFooter, so a new value
 * affects the reads after it is set. Writes pass straight through, and Dispose only marks the
 * object.
 */
using System;
using System.IO;

namespace Melmeto.Compression.Utils.Streams
{
	/// <summary>
	/// Reads the inner stream but holds back its last <see cref="ReservedFooter"/> bytes, which
	/// <see cref="GetFooter"/> then gives. The inner stream is left open on close.
	/// </summary>
	internal class HeaderFooterStream : Stream
	{
		private Stream m_innerStream;
		private int m_reservedFooter;
		/// <summary>
		/// Starts at 8192 bytes and grows to the size FillBuffer is asked for.
		/// </summary>
		private byte[] m_buffer = new byte[ 8192 ];
		private int m_bufferStart;
		private int m_bufferCount;
		/// <summary>
		/// Once set, no more inner reads are made.
		/// </summary>
		private bool m_endOfInner;
		private bool m_disposed;

		public HeaderFooterStream( Stream inner )
		{
			if( inner == null )
				throw new ArgumentNullException( "inner" );
			m_innerStream = inner;
		}

		/// <summary>The number of bytes at the end of the inner stream kept as footer.</summary>
		public int ReservedFooter
		{
			get { return m_reservedFooter; }
			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( "value" );
				m_reservedFooter = value;
			}
		}

		/// <summary>Reads to the end of the inner stream and copies the footer bytes into buffer.</summary>
		public void GetFooter( byte[] buffer, int offset )
		{
			CheckIfDisposed();

			while( !m_endOfInner )
			{
				// The data not read yet is dropped; only the footer is kept.
				if( m_bufferCount > m_reservedFooter )
				{
					// Example: footer 10, 100 buffered bytes: the start moves 90 ahead and 10
					// bytes stay as the candidate footer.
					m_bufferStart += m_bufferCount - m_reservedFooter;
					m_bufferCount = m_reservedFooter;
				}
				// After the trim at most ReservedFooter bytes remain, so asking for one more
				// forces another inner read on each pass until the end.
				FillBuffer( m_reservedFooter + 1 );
			}

			// Example: a 4-byte inner stream with a 10-byte footer throws here.
			if( m_bufferCount < m_reservedFooter )
				throw new EndOfStreamException( "The stream is shorter than its footer." );

			// Copies the last ReservedFooter bytes of the window.
			Buffer.BlockCopy( m_buffer, m_bufferStart + m_bufferCount - m_reservedFooter, buffer, offset, m_reservedFooter );
		}

		private void FillBuffer( int wanted )
		{
			if( m_bufferStart > 0 )
			{
				// Moves the window to index 0 so the free space is one block at the end.
				Buffer.BlockCopy( m_buffer, m_bufferStart, m_buffer, 0, m_bufferCount );
				m_bufferStart = 0;
			}
			if( m_buffer.Length < wanted )
			{
				byte[] larger = new byte[ wanted ];
				Buffer.BlockCopy( m_buffer, 0, larger, 0, m_bufferCount );
				m_buffer = larger;
			}

			while( !m_endOfInner && m_bufferCount < wanted )
			{
				// Reads into all the free space, so the count can end above wanted.
				int read = m_innerStream.Read( m_buffer, m_bufferCount, m_buffer.Length - m_bufferCount );
				if( read <= 0 )
					m_endOfInner = true;
				else
					m_bufferCount += read;
			}
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();

			if( count <= 0 )
				return 0;

			// Example: footer 10, count 100: wanted is max(110, 8192) = 8192, so one fill tries to
			// load a whole buffer; a count of 9000 asks 9010 and grows it.
			if( m_bufferCount < m_reservedFooter + count )
				FillBuffer( Math.Max( m_reservedFooter + count, m_buffer.Length ) );

			int available = m_bufferCount - m_reservedFooter;
			// With no more than ReservedFooter bytes left, the read ends and those bytes stay for
			// GetFooter.
			if( available <= 0 )
				return 0;

			// The caller gets bytes only from before the held-back footer.
			int result = Math.Min( available, count );
			Buffer.BlockCopy( m_buffer, m_bufferStart, buffer, offset, result );
			m_bufferStart += result;
			m_bufferCount -= result;
			return result;
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();
			m_innerStream.Write( buffer, offset, count );
		}

		public override bool CanRead { get { return !m_disposed && m_innerStream.CanRead; } }
		public override bool CanWrite { get { return !m_disposed && m_innerStream.CanWrite; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
			CheckIfDisposed();
			m_innerStream.Flush();
		}

		public override long Seek( long offset, SeekOrigin origin )
		{
			throw new NotSupportedException();
		}

		public override void SetLength( long value )
		{
			throw new NotSupportedException();
		}

		protected override void Dispose( bool disposing )
		{
			// The inner stream is not closed.
			m_disposed = true;
			base.Dispose( disposing );
		}

		private void CheckIfDisposed()
		{
			if( m_disposed )
				throw new ObjectDisposedException( "HeaderFooterStream", "Cannot access a stream once it has been closed." );
		}
	}
}
