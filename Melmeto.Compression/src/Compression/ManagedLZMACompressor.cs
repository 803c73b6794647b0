/*
 * Runs the managed LZMA encoder on a thread-pool worker and feeds it data in pieces. The first
 * Compress call sets up a shared event, an input stream built on that event, a 64 KB output
 * MemoryStream and the encoder, then queues CompressThread. Each call writes its bytes to the
 * input stream, waits on the event, and returns and clears whatever output has built up. The
 * worker reports completion or failure through volatile fields.
 */
using System;
using System.IO;
using System.Threading;
using SevenZip.Compression.LZMA;
using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Compression.CompressionEngine.Managed;

namespace Melmeto.Compression.Compression
{
	public class ManagedLZMACompressor : Compressor, IDisposable
	{
		LZMAOptions m_options;
		LZMAHeaderType m_headerType;
		Encoder m_encoder;
		private AutoResetEvent m_signal;
		private LZMAInputStream m_inputStream;
		private MemoryStream m_outputStream;
		/// <summary>
		/// Set by the worker once Code returns; after that, a call with no bytes returns empty
		/// without waiting.
		/// </summary>
		private volatile bool m_endOfData;
		private volatile Exception m_exception;

		#region Constructors

		public ManagedLZMACompressor()
			: this(CompressionLevel.Normal)
		{
		}
		
		/// <summary>
		/// Chains with null options so a fresh LZMAOptions is made, then applies the level
		/// template; the header type defaults to Properties.
		/// </summary>
		public ManagedLZMACompressor(CompressionLevel compressionLevel)
			: this(null, LZMAHeaderType.Properties)
		{
			m_options.SetTemplate(compressionLevel);
		}
		
		public ManagedLZMACompressor(CompressionLevel compressionLevel, LZMAHeaderType headerType)
			: this(null, headerType)
		{
			m_options.SetTemplate(compressionLevel);
		}

		public ManagedLZMACompressor(LZMAOptions options, LZMAHeaderType headerType)
		{
			if (options == null)
				options = new LZMAOptions();

			m_options = options;
			m_headerType = headerType;
		}

		~ManagedLZMACompressor()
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

		/// <summary>
		/// Does nothing until the first Compress has created the event; on the finalizer path the
		/// streams and event are only dropped, not closed.
		/// </summary>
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

		#region Compression methods
		
		public override int Compress(byte[] buffer, int offset, int count, bool endOfData, out byte[] compressed)
		{
			// With nothing to add, and either no end requested or coding already finished, return
			// an empty array without touching the worker.
			if (count <= 0 && (!endOfData || m_endOfData))
			{
				compressed = new byte[0];
				return compressed.Length;
			}

			try
			{
				if (m_signal == null)
				{
					m_signal = new AutoResetEvent(false);

					m_inputStream = new LZMAInputStream(m_signal);
					m_outputStream = new MemoryStream(65536);
					if (m_encoder == null)
						m_encoder = new Encoder();

					if (!ThreadPool.QueueUserWorkItem(new WaitCallback(CompressThread)))
						throw new OutOfMemoryException();
				}

				m_inputStream.Write(buffer, offset, count, endOfData);
				if (endOfData)
					m_inputStream.SignalEndOfData();

				m_signal.WaitOne();

				// Worker failures surface here on the calling thread, wrapped so the original
				// exception stays available as InnerException.
				if (m_exception != null)
					throw new System.Reflection.TargetInvocationException(m_exception);

				compressed = m_outputStream.ToArray();
				m_outputStream.SetLength(0);
				return compressed.Length;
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
		
		private void CompressThread(object state)
		{
			try
			{
				// Zip header: two version bytes, then the properties size 5 as a ushort in
				// BitConverter byte order, ahead of the properties themselves.
				if (m_headerType == LZMAHeaderType.Zip)
				{
					m_outputStream.WriteByte((byte)4);
					m_outputStream.WriteByte((byte)65);
					ushort propertiesSize = 5;
					m_outputStream.Write(BitConverter.GetBytes(propertiesSize), 0, 2);
				}

				// Properties are set on the encoder either way; the flag only decides whether they
				// are also written to the output.
				if ((m_headerType & LZMAHeaderType.Properties) != 0)
					WriteLZMAProperties(m_outputStream);
				else
					m_encoder.SetCoderProperties(m_options.PropertyIDs, m_options.Properties);
				
				m_encoder.Code(m_inputStream, m_outputStream, -1, -1, null);
				m_endOfData = true;
			}
			catch (System.Exception ex)
			{
				m_exception = ex;
			}
			finally
			{
				// In finally so the waiting caller is released even when coding throws.
				m_signal.Set();
			}
		}
		#endregion

		public LZMAHeaderType HeaderType
		{
			get { return m_headerType; }
			set { m_headerType = value; }
		}
		
		/// <summary>
		/// Creates the encoder on demand, so it can be called before any Compress; the worker then
		/// reuses the same encoder.
		/// </summary>
		public void WriteLZMAProperties(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (m_encoder == null)
				m_encoder = new Encoder();

			m_encoder.SetCoderProperties(m_options.PropertyIDs, m_options.Properties);
			m_encoder.WriteCoderProperties(stream);
		}
		
		public byte[] WriteLZMAProperties()
		{
			byte[] properties;
			using (MemoryStream stream = new MemoryStream(5))
			{
				WriteLZMAProperties(stream);
				properties = stream.ToArray();
			}

			return properties;
		}
	}
}
