/*
 * Wraps a forward-only stream and keeps a running CRC-32 over every byte passed through Read or
 * Write, carrying m_crc from call to call through Crc32Table.Calculate. When built with an
 * expected checksum, the first read that finds the end for a non-empty request compares the sum
 * and throws CompressionException on a difference. Seeking, length and position are not supported,
 * and disposing closes the inner stream once.
 */
using System;
using System.IO;

using Melmeto.Compression.Compression;
using Melmeto.Compression.Utils.Crc32;

namespace Melmeto.Compression.Utils.Streams
{
	/// <summary>
	/// Computes the CRC-32 of the data read from or written to the inner stream. Given an
	/// expected checksum, reading to the end checks it and throws when the data differs.
	/// </summary>
	internal class ChecksumStream : Stream
	{
		private Stream m_innerStream;
		/// <summary>
		/// The finished CRC of the bytes so far; 0 before any data, which Calculate treats as a
		/// fresh start.
		/// </summary>
		private uint m_crc;
		private bool m_checkOnEnd;
		private uint m_expected;
		/// <summary>
		/// Makes the end-of-data comparison run once; later reads at the end return 0 without
		/// throwing again.
		/// </summary>
		private bool m_checked;
		private bool m_disposed;

		public ChecksumStream( Stream inner, ChecksumType type )
		{
			if( inner == null )
				throw new ArgumentNullException( "inner" );
			m_innerStream = inner;
		}

		public ChecksumStream( Stream inner, ChecksumType type, int expectedChecksum )
			: this( inner, type )
		{
			m_checkOnEnd = true;
			// The unchecked cast keeps the bit pattern: -1 becomes 0xFFFFFFFF.
			m_expected = unchecked( (uint)expectedChecksum );
		}

		/// <summary>The checksum of the data gone through so far.</summary>
		public int Checksum
		{
			// The reverse cast: 0xFFFFFFFF reads as -1.
			get { return unchecked( (int)m_crc ); }
		}

		public static uint CalculateCrc32( byte[] buffer, int offset, int count, uint previousCrc )
		{
			return Crc32Table.Calculate( buffer, offset, count, previousCrc );
		}

		/// <summary>One step of the raw CRC register (used by the traditional zip encryption).</summary>
		public static uint UniqueCrc32( uint crc, uint value )
		{
			return Crc32Table.Update( crc, value );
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

		public override int Read( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();

			int read = m_innerStream.Read( buffer, offset, count );
			// Only the bytes actually returned are added, since read may be smaller than count.
			if( read > 0 )
			{
				m_crc = Crc32Table.Calculate( buffer, offset, read, m_crc );
			}
			else if( count > 0 && m_checkOnEnd && !m_checked )
			{
				m_checked = true;
				if( m_crc != m_expected )
					throw new CompressionException( "The checksum of the data read does not match the expected checksum." );
			}
			return read;
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();

			// The CRC includes these bytes before the inner write runs, even if that write then
			// throws.
			m_crc = Crc32Table.Calculate( buffer, offset, count, m_crc );
			m_innerStream.Write( buffer, offset, count );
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
			if( !m_disposed )
			{
				// Set first, so a second Dispose skips the close.
				m_disposed = true;
				if( disposing )
					m_innerStream.Close();
			}
			base.Dispose( disposing );
		}

		private void CheckIfDisposed()
		{
			if( m_disposed )
				throw new ObjectDisposedException( "ChecksumStream", "Cannot access a stream once it has been closed." );
		}
	}
}
