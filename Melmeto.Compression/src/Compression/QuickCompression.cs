/*
 * Offers one-shot compression and decompression of a byte range with any CompressionMethod. Each
 * call validates the range and method, builds a fresh compressor or decompressor for that method
 * and makes a single call with endOfData set. When the engine hands back a larger buffer, the
 * result is copied into an array of exactly the returned size. Stored just copies the range, and
 * PPMd first loads its separate assembly by display name into a static field of CompressedStream.
 */
using System;
using System.Reflection;

namespace Melmeto.Compression.Compression
{
	public class QuickCompression
	{
		#region Constructors
		
		/// <summary>
		/// Private so the class is used only through its static methods.
		/// </summary>
		private QuickCompression()
		{
		}
		
		#endregion Constructors
		
		#region Quick Compression Helper Methods
		
		/// <summary>
		/// Uses Deflated at Normal level over the whole array.
		/// </summary>
		public static byte[] Compress(byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			
			return Compress(buffer, 0, buffer.Length, CompressionMethod.Deflated, CompressionLevel.Normal);
		}

		public static byte[] Compress(byte[] buffer, CompressionMethod method, CompressionLevel level)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			
			return Compress(buffer, 0, buffer.Length, method, level);
		}

		/// <summary>
		/// Range rule shared with Decompress: offset must be non-negative and offset + count must
		/// lie within buffer.
		/// </summary>
		public static byte[] Compress(byte[] buffer, int offset, int count, CompressionMethod method, CompressionLevel level)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			if (offset < 0)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset parameter cannot be less than zero.");

			if (count < 0)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter cannot be less than zero.");

			if (count > buffer.Length - offset)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter exceeds the buffer's remaining length after offset.");

			// Rejects values outside the enum before any engine is built.
			if (!Enum.IsDefined(typeof(CompressionMethod), method))
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("method", method, "The compression method is not a valid CompressionMethod member.");

			switch (method)
			{
				case CompressionMethod.Deflated:
				{
					// A fresh compressor per call means no engine state carries over between
					// calls; the level is passed as its int value.
					Compressor compressor = new ManagedDeflateCompressor((int)level);
					byte[] compressed;
					
					// endOfData true makes this single call both feed and finish the stream.
					int size = compressor.Compress(buffer, offset, count, true, out compressed);
					
					// Engines may return a reusable buffer longer than the data, such as the PPMd
					// encoder's working buffer; trimming gives the caller an exact-size array of
					// its own.
					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.Deflated64:
				{
					Compressor compressor = new ManagedDeflate64Compressor((int)level);
					byte[] compressed;
					
					int size = compressor.Compress(buffer, offset, count, true, out compressed);
					
					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.BWT:
				{
					// BWT and BZip2 use the same engine and differ only in the BZip2Mode passed,
					// PreSort here and None below.
					Compressor compressor = new ManagedBZip2Compressor((int)level, (char)BZip2Mode.PreSort);
					byte[] compressed;
					
					int size = compressor.Compress(buffer, offset, count, true, out compressed);
					
					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.BZip2:
				{
					Compressor compressor = new ManagedBZip2Compressor((int)level, (char)BZip2Mode.None);
					byte[] compressed;
					
					int size = compressor.Compress(buffer, offset, count, true, out compressed);
					
					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.PPMd:
				{
					// The PPMd assembly is loaded once and shared through CompressedStream, and
					// ManagedPPMdCompressor also caches its encoder type.
					if (CompressedStream.m_ppmdAssembly == null)
						CompressedStream.m_ppmdAssembly = CompressedStream.LoadAssemblyByDisplayName("Melmeto.Compression.Compression.PPMd");

					Compressor compressor = new ManagedPPMdCompressor(CompressedStream.m_ppmdAssembly);
					byte[] compressed;
					
					int size = compressor.Compress(buffer, offset, count, true, out compressed);
					
					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.LZMA:
				{
					// Defaults to the Properties header, so the output starts with the LZMA
					// properties that the default ManagedLZMADecompressor in Decompress expects.
					ManagedLZMACompressor compressor = new ManagedLZMACompressor(level);
					byte[] compressed;

					int size = compressor.Compress(buffer, offset, count, true, out compressed);

					if (size < compressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(compressed, 0, output, 0, size);
						compressed = output;
					}

					return compressed;
				}
				case CompressionMethod.Stored:
				{
					// Stored returns a copy of the range, never the caller's array.
					byte[] output = new byte[count];

					Array.Copy(buffer, offset, output, 0, count);

					return output;
				}
				default:
					// Reached only by a defined CompressionMethod member that has no case above.
					throw new CompressionInternalException("An attempt was made to use an unsupported compression method.");
			}
		}

		/// <summary>
		/// Assumes Deflated data, matching the single-argument Compress.
		/// </summary>
		public static byte[] Decompress(byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			
			return Decompress(buffer, 0, buffer.Length, CompressionMethod.Deflated);
		}

		public static byte[] Decompress(byte[] buffer, CompressionMethod method)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			
			return Decompress(buffer, 0, buffer.Length, method);
		}

		public static byte[] Decompress(byte[] buffer, int offset, int count, CompressionMethod method)
		{
			// Format integrity is enforced by default; this overload leaves the null and range
			// checks to the one it calls.
			return Decompress(buffer, offset, count, method, true);
		}

		public static byte[] Decompress(byte[] buffer, int offset, int count, CompressionMethod method, bool enforceFormatIntegrity)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			if (offset < 0)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset parameter cannot be less than zero.");

			if (count < 0)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter cannot be less than zero.");

			if (count > buffer.Length - offset)
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter exceeds the buffer's remaining length after offset.");

			if (!Enum.IsDefined(typeof(CompressionMethod), method))
				Utils.Exceptions.ThrowException.ThrowArgumentOutOfRangeException("method", method, "The compression method is not a valid DecompressionMethod member.");

			switch (method)
			{
				case CompressionMethod.Deflated:
				{
					// The second argument carries enforceFormatIntegrity; only the two Deflate
					// engines here receive it.
					Decompressor decompressor = new ManagedDeflateDecompressor(false, enforceFormatIntegrity);
					// endOfData true tells the engine this is all the data; remaining, the count
					// of bytes after the compressed stream, is discarded.
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;
					
					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);
					
					// Trim to the returned size so the result holds only decoded bytes.
					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.Deflated64:
				{
					Decompressor decompressor = new ManagedDeflate64Decompressor(false, enforceFormatIntegrity);
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;
					
					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);
					
					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.BWT:
				{
					// Must match the BZip2Mode used when compressing: PreSort for BWT, None for
					// BZip2.
					Decompressor decompressor = new ManagedBZip2Decompressor((char)BZip2Mode.PreSort);
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;
					
					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);
					
					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.BZip2:
				{
					Decompressor decompressor = new ManagedBZip2Decompressor((char)BZip2Mode.None);
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;
					
					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);
					
					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.PPMd:
				{
					// Same lazy shared load as in Compress, so whichever runs first loads the
					// assembly.
					if (CompressedStream.m_ppmdAssembly == null)
						CompressedStream.m_ppmdAssembly = CompressedStream.LoadAssemblyByDisplayName("Melmeto.Compression.Compression.PPMd");

					Decompressor decompressor = new ManagedPPMdDecompressor(CompressedStream.m_ppmdAssembly);
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;
					
					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);
					
					// The PPMd decoder returns its whole working buffer, so this trim matters most
					// here.
					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.LZMA:
				{
					// The default constructor expects the Properties header and passes -1 for both
					// sizes to the decoder.
					Decompressor decompressor = new ManagedLZMADecompressor();
					bool endOfData = true;
					int remaining = 0;
					byte[] decompressed;

					int size = decompressor.Decompress(buffer, offset, count, ref endOfData, out decompressed, out remaining);

					if (size < decompressed.Length)
					{
						byte[] output = new byte[size];
						Buffer.BlockCopy(decompressed, 0, output, 0, size);
						decompressed = output;
					}

					return decompressed;
				}
				case CompressionMethod.Stored:
				{
					byte[] output = new byte[count];

					Array.Copy(buffer, offset, output, 0, count);

					return output;
				}
				default:
					throw new CompressionInternalException("An attempt was made to use an unsupported compression method.");
			}
		}
		
		#endregion
		
	}
}
