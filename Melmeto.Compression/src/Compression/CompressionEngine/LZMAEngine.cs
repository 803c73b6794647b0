/*
 * Configures LZMA encoding and connects a caller that hands over data block by block to an LZMA
 * engine that pulls its input from a Stream on another thread. LZMAOptions turns a compression
 * level into two parallel arrays, property IDs and their values, which are matched by position.
 * LZMAInputStream serves each written block to the engine's Read calls. When a block is used up,
 * Read sets the caller's event and waits on its own data event until Write or SignalEndOfData
 * supplies more, so the two threads take turns.
 */
using System;
using System.IO;
using System.Threading;

using SevenZip;

namespace Melmeto.Compression.Compression.CompressionEngine.Managed
{
	/// <summary>The LZMA encoder settings, chosen from a compression level.</summary>
	public class LZMAOptions
	{
		/// <summary>
		/// The defaults equal the Normal template: an 8 MiB dictionary (1 &lt;&lt; 23), 32 fast
		/// bytes and the BT4 match finder.
		/// </summary>
		private int m_dictionarySize = 1 << 23;
		private int m_fastBytes = 32;
		private int m_literalContextBits = 3;
		private int m_literalPosBits = 0;
		private int m_posStateBits = 2;
		private string m_matchFinder = "BT4";

		public void SetTemplate( CompressionLevel level )
		{
			// None (0) and Lowest (1) share a 64 KiB dictionary. Every level above Normal, that is
			// High (8) and Highest or Maximum (both 9), falls to default, with a 32 MiB dictionary
			// and 64 fast bytes.
			switch( level )
			{
				case CompressionLevel.None:
				case CompressionLevel.Lowest:
					m_dictionarySize = 1 << 16;
					m_fastBytes = 32;
					m_matchFinder = "BT2";
					break;
				case CompressionLevel.Low:
					m_dictionarySize = 1 << 20;
					m_fastBytes = 32;
					break;
				case CompressionLevel.Normal:
					m_dictionarySize = 1 << 23;
					m_fastBytes = 32;
					break;
				default:
					m_dictionarySize = 1 << 25;
					m_fastBytes = 64;
					break;
			}
		}

		public CoderPropID[] PropertyIDs
		{
			get
			{
				return new CoderPropID[] {
					CoderPropID.DictionarySize, CoderPropID.PosStateBits, CoderPropID.LitContextBits,
					CoderPropID.LitPosBits, CoderPropID.NumFastBytes, CoderPropID.MatchFinder, CoderPropID.EndMarker };
			}
		}

		public object[] Properties
		{
			get
			{
				// Each value sits at the same index as its ID in PropertyIDs. The final true
				// switches the end marker on.
				return new object[] {
					m_dictionarySize, m_posStateBits, m_literalContextBits,
					m_literalPosBits, m_fastBytes, m_matchFinder, true };
			}
		}
	}

	/// <summary>
	/// The input of an LZMA engine working on its own thread: the caller writes blocks, the
	/// engine reads them. When the engine has used a block up it signals the caller and waits
	/// for the next one.
	/// </summary>
	public class LZMAInputStream : Stream
	{
		private AutoResetEvent m_callerSignal;
		private AutoResetEvent m_dataSignal = new AutoResetEvent( false );
		private byte[] m_buffer = new byte[ 0 ];
		private int m_offset;
		private int m_count;
		private bool m_endOfData;
		private ulong m_totalReadCount;

		public LZMAInputStream( AutoResetEvent callerSignal )
		{
			m_callerSignal = callerSignal;
		}

		/// <summary>The number of bytes the engine has read.</summary>
		public ulong TotalReadCount
		{
			get { return m_totalReadCount; }
		}

		public void Write( byte[] buffer, int offset, int count, bool endOfData )
		{
			// The block is copied so the caller may reuse its buffer as soon as Write returns,
			// while the engine thread still reads the copy.
			byte[] copy = new byte[ Math.Max( count, 0 ) ];
			if( count > 0 )
				Buffer.BlockCopy( buffer, offset, copy, 0, count );

			lock( this )
			{
				m_buffer = copy;
				m_offset = 0;
				m_count = copy.Length;
				// End of data is sticky: once set, a later Write without it does not clear it.
				m_endOfData = m_endOfData || endOfData;
			}
			m_dataSignal.Set();
		}

		public void SignalEndOfData()
		{
			lock( this )
				m_endOfData = true;
			m_dataSignal.Set();
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			while( true )
			{
				lock( this )
				{
					if( m_count > 0 )
					{
						// Returns at most what is left of the current block, even when count asks
						// for more.
						int result = Math.Min( count, m_count );
						Buffer.BlockCopy( m_buffer, m_offset, buffer, offset, result );
						m_offset += result;
						m_count -= result;
						m_totalReadCount += (ulong)result;
						return result;
					}
					// Read reports end of stream with 0 only when the block is empty and end of
					// data was signalled.
					if( m_endOfData )
						return 0;
				}

				// The block is used up: the caller takes the output and gives the next block.
				m_callerSignal.Set();
				m_dataSignal.WaitOne();
			}
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			Write( buffer, offset, count, false );
		}

		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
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
			// Only the data event is closed here; the caller's event was handed in by the caller
			// and stays with it.
			if( disposing )
				m_dataSignal.Close();
			base.Dispose( disposing );
		}
	}
}
