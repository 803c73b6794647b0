/*
 * Decodes LZMA data on a thread-pool worker that is fed in pieces. The first Decompress call
 * creates the event, the input stream built on it, an output MemoryStream and the decoder, then
 * queues DecompressThread. Each call writes its bytes, waits, and returns and clears the output
 * gathered so far. The worker parses an optional Zip prefix and the properties header before
 * decoding. Supplied bytes are counted, so once the worker finishes the caller learns how many
 * trailing bytes followed the LZMA stream.
 */
using System;
using System.IO;
using System.Threading;
using SevenZip.Compression.LZMA;
using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Compression.CompressionEngine.Managed;

namespace Melmeto.Compression.Compression
{
	public class ManagedLZMADecompressor : Decompressor, IDisposable
	{
		long m_compressedSize;
		long m_uncompressedSize;
		/// <summary>
		/// Running total of bytes handed to the input stream, compared with what the decoder
		/// consumed to work out remaining.
		/// </summary>
		ulong m_suppliedSize;
		LZMAHeaderType m_headerType;
		Decoder m_decoder;
		private AutoResetEvent m_signal;
		private LZMAInputStream m_inputStream;
		private MemoryStream m_outputStream;
		private volatile bool m_endOfData;
		private volatile Exception m_exception;

		#region Constructors
		
		/// <summary>
		/// Sizes of -1 are handed unchanged to the decoder's Code call; the header type defaults to
		/// Properties.
		/// </summary>
		public ManagedLZMADecompressor()
			: this(-1, -1, LZMAHeaderType.Properties)
		{
		}
		
		public ManagedLZMADecompressor(LZMAHeaderType headerType)
			: this(-1, -1, headerType)
		{
		}
		
		public ManagedLZMADecompressor(long compressedSize, long uncompressedSize, LZMAHeaderType headerType)
		{
			m_compressedSize = compressedSize;
			m_uncompressedSize = uncompressedSize;
			m_headerType = headerType;
		}

		~ManagedLZMADecompressor()
		{
			Dispose(false);
		}

		#endregion

		#region IDisposable methods

		public void Dispose()
		{
			Dispose(true);
			// Disable the finalizer.
			GC.SuppressFinalize(this);
		}

		#endregion

		protected virtual void Dispose(bool disposing)
		{
			if (m_signal != null)
			{
				if (disposing)
				{
					m_inputStream.Close();
					m_outputStream.Close();
					m_signal.Close();
				}

				m_inputStream = null;
				m_outputStream = null;
				m_signal = null;
			}
		}

		#region Decompression methods
		
		public override int Decompress(byte[] buffer, int offset, int count, ref bool endOfData, out byte[] decompressed, out int remaining)
		{
			if (count <= 0 && (!endOfData || m_endOfData))
			{
				decompressed = new byte[0];
				remaining = 0;
				return decompressed.Length;
			}

			try
			{
				if (m_signal == null)
				{
					m_signal = new AutoResetEvent(false);

					m_inputStream = new LZMAInputStream(m_signal);
					m_outputStream = new MemoryStream(65536);
					if (m_decoder == null)
						m_decoder = new Decoder();

					if (!ThreadPool.QueueUserWorkItem(new WaitCallback(DecompressThread)))
						throw new OutOfMemoryException();
				}

				m_suppliedSize += (ulong)count;
				m_inputStream.Write(buffer, offset, count, endOfData);
				if (endOfData)
					m_inputStream.SignalEndOfData();

				m_signal.WaitOne();

				if (m_exception != null)
					throw new System.Reflection.TargetInvocationException(m_exception);

				decompressed = m_outputStream.ToArray();
				// Assignment, not comparison: the ref endOfData reports whether the worker has
				// finished decoding. Example: 1000 bytes supplied and 940 read by the decoder
				// leave remaining = 60.
				if (endOfData = m_endOfData)
				{
					ulong rem = m_suppliedSize - m_inputStream.TotalReadCount;
					
					// remaining is an int, so a gap above Int32.MaxValue cannot be reported and
					// throws instead.
					if (rem > Int32.MaxValue)
						throw new OverflowException("The remaining data after LZMA compressed data is " + rem + " bytes, which is larger than an 32-bit integer can take.");
						
					remaining = (int)rem;
				}
				else
				{
					remaining = 0;
				}	
				
				m_outputStream.SetLength(0);
				return decompressed.Length;
			}
			catch (System.Exception ex)
			{
				if (ex is CompressionException)
					throw;

				if (ExceptionFilter.IsPublicException(ex))
					throw;

				throw new CompressionInternalException(ex);
			}
		}
		
		private void DecompressThread(object state)
		{
			try
			{
				byte[] header;
				ushort propertiesSize;

				// Zip header is four bytes: major version, minor version, then the properties size
				// as a ushort in BitConverter byte order; majors above 4 are rejected.
				if (m_headerType == LZMAHeaderType.Zip)
				{
					header = new byte[9];
					Read(m_inputStream, header, 0, 4);

					byte majorVersion = header[0];
					byte minorVersion = header[1];
					propertiesSize = BitConverter.ToUInt16(header, 2);

					if (majorVersion > 4)
						throw new NotSupportedException(string.Format("LZMA version {0}.{1} is not supported.", majorVersion, minorVersion));
				}
				else
				{
					// Standard LZMA has a known header size of 5 bytes.
					propertiesSize = 5;
				}

				// Without the Properties flag the decoder must already hold properties, for
				// example from SetLZMAProperties.
				if ((m_headerType & LZMAHeaderType.Properties) != 0)
				{
					header = new byte[propertiesSize];
					Read(m_inputStream, header, 0, propertiesSize);
					m_decoder.SetDecoderProperties(header);
				}

				// Code receives the sizes given at construction or through CompressedSize and
				// UncompressedSize; m_endOfData is set only if it returns normally.
				m_decoder.Code(m_inputStream, m_outputStream, m_compressedSize, m_uncompressedSize, null);
				m_endOfData = true;
			}
			catch (System.Exception ex)
			{
				m_exception = ex;
			}
			finally
			{
				m_signal.Set();
			}
		}
		#endregion

		/// <summary>
		/// Creates the decoder on demand; because Decompress keeps an existing decoder, properties
		/// set here before the first call are the ones the worker uses.
		/// </summary>
		public void SetLZMAProperties(byte[] properties)
		{
			if (properties == null)
				throw new ArgumentNullException("properties");

			if (m_decoder == null)
				m_decoder = new Decoder();

			m_decoder.SetDecoderProperties(properties);
		}

		public LZMAHeaderType HeaderType
		{
			get { return m_headerType; }
			set { m_headerType = value; }
		}

		public long CompressedSize
		{
			get { return m_compressedSize; }
			set { m_compressedSize = value; }
		}
		
		public long UncompressedSize
		{
			get { return m_uncompressedSize; }
			set { m_uncompressedSize = value; }
		}

		/// <summary>
		/// Loops because a stream may return fewer bytes than asked; returns the count actually
		/// read, which is below length only when the stream reports no more data.
		/// </summary>
		private int Read(Stream stream, byte[] data, int offset, int length)
		{
			int totalRead = 0;
			while (totalRead < length)
			{
				int read = stream.Read(data, offset, length - totalRead);
				if (read <= 0)
					return totalRead;

				offset += read;
				totalRead += read;
			}

			return totalRead;
		}
	}
}
