using System;

namespace Melmeto.Compression.Compression
{
	/// <summary>
	/// The compression methods; each value is the method number stored in a zip header.
	/// </summary>
	public enum CompressionMethod
	{
		Stored = 0,
		Deflated = 8,
		Deflated64 = 9,
		BZip2 = 12,
		LZMA = 14,
		BWT = 21,
		PPMd = 98
	}

	/// <summary>
	/// The compression levels; each value is the level handed to the engines (0 to 9).
	/// </summary>
	public enum CompressionLevel
	{
		None = 0,
		Lowest = 1,
		Low = 3,
		Normal = 6,
		High = 8,
		Highest = 9,
		Maximum = 9
	}

	/// <summary>The bzip2 block sorting modes.</summary>
	internal enum BZip2Mode
	{
		None = 0,
		PreSort = 1
	}

	/// <summary>The checksums a <see cref="ChecksumStream"/> can compute.</summary>
	public enum ChecksumType
	{
		CRC32
	}

	/// <summary>Tells what a managed LZMA engine writes or reads before the data.</summary>
	[Flags]
	public enum LZMAHeaderType
	{
		None = 0,
		Properties = 1,
		Zip = 2 | Properties
	}

	/// <summary>The exception raised by the compression engines.</summary>
	public class CompressionException : Exception
	{
		public CompressionException( string message ) : base( message ) {}
		public CompressionException( string message, Exception inner ) : base( message, inner ) {}
	}

	/// <summary>An unexpected failure inside a compression engine.</summary>
	public class CompressionInternalException : CompressionException
	{
		public CompressionInternalException( Exception inner ) : base( "An internal error occurred in the compression engine.", inner ) {}
		public CompressionInternalException( string message ) : base( message ) {}
	}
}
