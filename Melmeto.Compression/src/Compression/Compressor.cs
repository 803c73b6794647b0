using System;

namespace Melmeto.Compression.Compression
{
	/// <summary>
	/// The base of the compression engines: each call takes a block of data and gives the
	/// compressed bytes produced so far; the last call (endOfData) ends the compressed stream.
	/// </summary>
	public abstract class Compressor
	{
		protected Compressor()
		{
		}

		/// <summary>Compresses count bytes of buffer; returns the number of bytes of compressed that hold data.</summary>
		public abstract int Compress( byte[] buffer, int offset, int count, bool endOfData, out byte[] compressed );
	}

	/// <summary>
	/// The base of the decompression engines: each call takes a block of compressed data and
	/// gives the data decompressed so far. Once the compressed stream ends, endOfData is set and
	/// remaining tells how many of the bytes given were past its end.
	/// </summary>
	public abstract class Decompressor
	{
		protected Decompressor()
		{
		}

		/// <summary>Decompresses count bytes of buffer; returns the number of bytes of decompressed that hold data.</summary>
		public abstract int Decompress( byte[] buffer, int offset, int count, ref bool endOfData, out byte[] decompressed, out int remaining );
	}
}
