/*
 * Emulates a zlib-style streaming API over DeflateStream for raw deflate. Compression writes each
 * input window straight into a DeflateStream whose output collects in the stream's pending buffer,
 * and CopyPending drains that buffer into the caller's output window. Decompression instead
 * gathers all input until Z_FINISH, inflates it in one pass, and then drains the result the same
 * way over as many calls as the output windows need.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Melmeto.Compression.Compression.CompressionEngine.Managed
{
	// The zlib-style engine interface of the managed deflate compressor and decompressor. The
	// deflate work itself is handed to System.IO.Compression's DeflateStream; only raw deflate
	// (method 8, negative window bits) is available, other methods and zlib headers report
	// Z_STREAM_ERROR at initialization.

	internal enum ReturnCode
	{
		Z_OK = 0,
		Z_STREAM_END = 1,
		Z_NEED_DICT = 2,
		Z_ERRNO = -1,
		Z_STREAM_ERROR = -2,
		Z_DATA_ERROR = -3,
		Z_MEM_ERROR = -4,
		Z_BUF_ERROR = -5,
		Z_VERSION_ERROR = -6
	}

	internal enum FlushValue
	{
		Z_NO_FLUSH = 0,
		Z_PARTIAL_FLUSH = 1,
		Z_SYNC_FLUSH = 2,
		Z_FULL_FLUSH = 3,
		Z_FINISH = 4
	}

	internal enum CompressionStrategy
	{
		Z_DEFAULT_STRATEGY = 0,
		Z_FILTERED = 1,
		Z_HUFFMAN_ONLY = 2
	}

	/// <summary>The state of one compression or decompression: input and output windows and totals.</summary>
	internal class z_stream_s
	{
		public byte[] next_in;
		public uint next_in_index;
		public uint avail_in;
		public ulong total_in;

		public byte[] next_out;
		public uint next_out_index;
		public uint avail_out;
		public ulong total_out;

		// Deflate: the DeflateStream writing into pending; inflate: the input gathered so far.
		internal DeflateStream deflater;
		/// <summary>
		/// Holds produced bytes not yet copied out; pendingOffset counts how many of them have
		/// been.
		/// </summary>
		internal MemoryStream pending = new MemoryStream();
		internal int pendingOffset;
		internal bool finished;
		internal bool inflating;
	}

	internal static class XZLib
	{
		public static ReturnCode DeflateInit2( z_stream_s strm, int level, int method, int windowBits, int memLevel, CompressionStrategy strategy )
		{
			// Only raw deflate is accepted: method 8 with windowBits zero or negative.
			if( strm == null || method != 8 || windowBits > 0 )
				return ReturnCode.Z_STREAM_ERROR;

			// Level 0 stores, levels 1 to 5 and any negative level map to Fastest, and 6 and above
			// map to Optimal; for example, level 9 gives Optimal.
			System.IO.Compression.CompressionLevel compressionLevel = ( level == 0 )
				? System.IO.Compression.CompressionLevel.NoCompression
				: ( level < 6 ? System.IO.Compression.CompressionLevel.Fastest : System.IO.Compression.CompressionLevel.Optimal );
			// leaveOpen keeps pending usable after the deflater is closed at Z_FINISH, so its
			// final bytes can still be drained.
			strm.deflater = new DeflateStream( strm.pending, compressionLevel, true );
			return ReturnCode.Z_OK;
		}

		public static ReturnCode Deflate( z_stream_s strm, FlushValue flush )
		{
			if( strm.deflater == null && !strm.finished )
				return ReturnCode.Z_STREAM_ERROR;

			// All available input is consumed in one call, so avail_in is zero whenever this step
			// runs.
			if( strm.avail_in > 0 )
			{
				strm.deflater.Write( strm.next_in, (int)strm.next_in_index, (int)strm.avail_in );
				strm.total_in += strm.avail_in;
				strm.next_in_index += strm.avail_in;
				strm.avail_in = 0;
			}

			if( flush == FlushValue.Z_FINISH && !strm.finished )
			{
				// Closing writes the final deflate block into pending; later calls only drain what
				// is left.
				strm.deflater.Close();
				strm.deflater = null;
				strm.finished = true;
			}
			else if( flush == FlushValue.Z_SYNC_FLUSH || flush == FlushValue.Z_FULL_FLUSH )
			{
				strm.deflater.Flush();
			}

			CopyPending( strm );

			// Z_STREAM_END comes only after finishing has happened and every pending byte has been
			// copied out.
			if( strm.finished && strm.pending.Length == strm.pendingOffset )
				return ReturnCode.Z_STREAM_END;
			return ReturnCode.Z_OK;
		}

		public static ReturnCode InflateInit2( ref z_stream_s strm, int method, int windowBits )
		{
			if( strm == null || method != 8 || windowBits > 0 )
				return ReturnCode.Z_STREAM_ERROR;

			strm.inflating = true;
			return ReturnCode.Z_OK;
		}

		/// <summary>
		/// Gathers the input; once Z_FINISH says all of it was given, inflates it and hands the
		/// output out window by window.
		/// </summary>
		public static ReturnCode Inflate( ref z_stream_s strm, FlushValue flush )
		{
			if( !strm.inflating )
				return ReturnCode.Z_STREAM_ERROR;

			if( !strm.finished )
			{
				if( strm.avail_in > 0 )
				{
					strm.pending.Write( strm.next_in, (int)strm.next_in_index, (int)strm.avail_in );
					strm.total_in += strm.avail_in;
					strm.next_in_index += strm.avail_in;
					strm.avail_in = 0;
				}

				// Nothing is inflated before Z_FINISH, because the whole input is decompressed in
				// one pass.
				if( flush != FlushValue.Z_FINISH )
					return ReturnCode.Z_OK;

				MemoryStream output = new MemoryStream();
				try
				{
					strm.pending.Position = 0;
					using( DeflateStream inflater = new DeflateStream( strm.pending, CompressionMode.Decompress, true ) )
					{
						byte[] buffer = new byte[ 32768 ];
						int read;
						while( ( read = inflater.Read( buffer, 0, buffer.Length ) ) > 0 )
							output.Write( buffer, 0, read );
					}
				}
				catch( InvalidDataException )
				{
					// On bad data, finished stays false and the gathered input remains in pending.
					return ReturnCode.Z_DATA_ERROR;
				}

				strm.pending = output;
				strm.pendingOffset = 0;
				strm.finished = true;
			}

			CopyPending( strm );

			if( strm.pending.Length == strm.pendingOffset )
				return ReturnCode.Z_STREAM_END;
			// With output still left, a full window gives Z_BUF_ERROR. For example, 100 KiB of
			// output and a 64 KiB window copy 64 KiB and return Z_BUF_ERROR; the next call with a
			// fresh window copies the other 36 KiB and returns Z_STREAM_END.
			return ( strm.avail_out == 0 ) ? ReturnCode.Z_BUF_ERROR : ReturnCode.Z_OK;
		}

		private static void CopyPending( z_stream_s strm )
		{
			int available = (int)strm.pending.Length - strm.pendingOffset;
			int count = Math.Min( available, (int)strm.avail_out );
			if( count <= 0 )
				return;

			Buffer.BlockCopy( strm.pending.GetBuffer(), strm.pendingOffset, strm.next_out, (int)strm.next_out_index, count );
			strm.pendingOffset += count;
			strm.next_out_index += (uint)count;
			strm.avail_out -= (uint)count;
			strm.total_out += (ulong)count;

			// While deflating, a fully drained pending buffer is emptied so it does not grow over
			// the whole stream. Inflate output stays in place and pendingOffset keeps counting
			// into it.
			if( !strm.inflating && strm.pendingOffset == strm.pending.Length )
			{
				strm.pending.SetLength( 0 );
				strm.pendingOffset = 0;
			}
		}
	}
}
