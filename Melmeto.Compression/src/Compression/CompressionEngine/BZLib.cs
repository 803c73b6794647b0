using System;

namespace Melmeto.Compression.Compression.CompressionEngine.Managed
{
	/// <summary>
	/// The bzip2 engine interface of the managed BZip2 compressor and decompressor. The bzip2
	/// engine itself is not part of this build (System.IO.Compression has none): initialization
	/// reports BZ_CONFIG_ERROR, so BZip2/BWT compression fails with a CompressionException.
	/// </summary>
	internal static class BZLib
	{
		public enum BZReturnValue
		{
			BZ_OK = 0,
			BZ_RUN_OK = 1,
			BZ_FLUSH_OK = 2,
			BZ_FINISH_OK = 3,
			BZ_STREAM_END = 4,
			BZ_SEQUENCE_ERROR = -1,
			BZ_PARAM_ERROR = -2,
			BZ_MEM_ERROR = -3,
			BZ_DATA_ERROR = -4,
			BZ_DATA_ERROR_MAGIC = -5,
			BZ_IO_ERROR = -6,
			BZ_UNEXPECTED_EOF = -7,
			BZ_OUTBUFF_FULL = -8,
			BZ_CONFIG_ERROR = -9
		}

		public enum BZActions
		{
			BZ_RUN = 0,
			BZ_FLUSH = 1,
			BZ_FINISH = 2
		}

		public struct bz_stream
		{
			public byte[] next_in;
			public uint next_in_index;
			public uint avail_in;
			public ulong total_in;

			public byte[] next_out;
			public uint next_out_index;
			public uint avail_out;
			public ulong total_out;
		}

		public static BZReturnValue BZ2_bzCompressInit( ref bz_stream strm, int blockSize100k, int verbosity, int workFactor, char smallSig )
		{
			return BZReturnValue.BZ_CONFIG_ERROR;
		}

		public static BZReturnValue BZ2_bzCompress( ref bz_stream strm, BZActions action )
		{
			return BZReturnValue.BZ_SEQUENCE_ERROR;
		}

		public static BZReturnValue BZ2_bzCompressEnd( ref bz_stream strm )
		{
			return BZReturnValue.BZ_OK;
		}

		public static BZReturnValue BZ2_bzDecompressInit( ref bz_stream strm, int verbosity, bool small, char smallSig )
		{
			return BZReturnValue.BZ_CONFIG_ERROR;
		}

		public static BZReturnValue BZ2_bzDecompress( ref bz_stream strm )
		{
			return BZReturnValue.BZ_SEQUENCE_ERROR;
		}

		public static BZReturnValue BZ2_bzDecompressEnd( ref bz_stream strm )
		{
			return BZReturnValue.BZ_OK;
		}
	}
}
