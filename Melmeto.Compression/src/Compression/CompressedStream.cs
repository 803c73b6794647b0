/*
 * Wraps an inner stream so that it moves in one direction only: the first Read or Write fixes that
 * direction, and later calls the other way throw. Stored data passes straight through, and
 * Deflated data goes through a DeflateStream that leaves the inner stream open. Any other method
 * uses a managed engine, built on first use or passed to a constructor. Read keeps the engine's
 * output buffered across calls. Dispose writes the compressor's final block, disposes the engine
 * and closes the inner stream unless Transient is set.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Compression
{
	/// <summary>
	/// Compresses the data written to it into the inner stream, or decompresses the data read
	/// from the inner stream. The direction is set by the first call: Read or Write. Stored data
	/// passes unchanged; Deflated data goes through System.IO.Compression's DeflateStream; the
	/// other methods go through their managed <see cref="Compressor"/>/<see cref="Decompressor"/>.
	/// </summary>
	public class CompressedStream : Stream
	{
		/// <summary>
		/// Shared by every instance: it is loaded on the first PPMd use and reused after that.
		/// </summary>
		internal static Assembly m_ppmdAssembly;

		private Stream m_innerStream;
		private CompressionMethod m_method;
		private CompressionLevel m_level;
		private bool m_transient;
		private bool m_disposed;

		// Deflated: the System.IO.Compression stream, made on first use.
		private DeflateStream m_deflateStream;

		// Other methods: the engines and the data they gave that was not read yet.
		private Compressor m_compressor;
		private Decompressor m_decompressor;
		private byte[] m_inputBuffer;
		private byte[] m_output;
		private int m_outputOffset;
		private int m_outputCount;
		private bool m_endOfStream;
		/// <summary>
		/// The remaining count the decompressor reported when it hit the end of data;
		/// RemainingOffset gives its negative.
		/// </summary>
		private int m_remaining;

		/// <summary>
		/// These two flags are set once and never cleared, so at most one of them is ever true.
		/// </summary>
		private bool m_reading;
		private bool m_writing;

		public CompressedStream( Stream inner )
			: this( inner, CompressionMethod.Deflated, CompressionLevel.Normal )
		{
		}

		public CompressedStream( Stream inner, CompressionMethod method, CompressionLevel level )
		{
			if( inner == null )
				throw new ArgumentNullException( "inner" );
			if( !Enum.IsDefined( typeof( CompressionMethod ), method ) )
				throw new ArgumentException( "Unknown compression method.", "method" );

			m_innerStream = inner;
			m_method = method;
			m_level = level;
		}

		public CompressedStream( Stream inner, Compressor compressor )
		{
			if( inner == null )
				throw new ArgumentNullException( "inner" );
			if( compressor == null )
				throw new ArgumentNullException( "compressor" );

			m_innerStream = inner;
			m_compressor = compressor;
			// -1 is not a defined method, so neither the Stored nor the Deflated path is taken,
			// and CreateEngine returns early because an engine is already set.
			m_method = (CompressionMethod)( -1 );
		}

		public CompressedStream( Stream inner, Decompressor decompressor )
		{
			if( inner == null )
				throw new ArgumentNullException( "inner" );
			if( decompressor == null )
				throw new ArgumentNullException( "decompressor" );

			m_innerStream = inner;
			m_decompressor = decompressor;
			m_method = (CompressionMethod)( -1 );
		}

		/// <summary>When set, closing this stream leaves the inner stream open.</summary>
		public bool Transient
		{
			get { return m_transient; }
			set { m_transient = value; }
		}

		public Stream InnerStream
		{
			get { return m_innerStream; }
		}

		/// <summary>
		/// After the end of the compressed data was read: minus the number of inner bytes read
		/// past that end (0 when none, or when the engine does not tell).
		/// </summary>
		public int RemainingOffset
		{
			get { return -m_remaining; }
		}

		/// <summary>
		/// Keeps this assembly's full name from its first comma on (version, culture, public key
		/// token) and puts it after the given simple name, so the loaded assembly must match this
		/// one's version and key.
		/// </summary>
		internal static Assembly LoadAssemblyByDisplayName( string name )
		{
			string fullName = typeof( CompressedStream ).Assembly.FullName;
			return Assembly.Load( name + fullName.Substring( fullName.IndexOf( ',' ) ) );
		}

		private void CreateEngine( bool reading )
		{
			// Stored needs no engine, and Deflated uses DeflateStream, built by the caller. An
			// engine given to a constructor is kept as it is.
			if( m_compressor != null || m_decompressor != null || m_method == CompressionMethod.Stored || m_method == CompressionMethod.Deflated )
				return;

			switch( m_method )
			{
				case CompressionMethod.Deflated64:
					if( reading ) m_decompressor = new ManagedDeflate64Decompressor( false, true );
					else m_compressor = new ManagedDeflate64Compressor( (int)m_level );
					break;
				case CompressionMethod.BZip2:
					if( reading ) m_decompressor = new ManagedBZip2Decompressor( (char)BZip2Mode.None );
					else m_compressor = new ManagedBZip2Compressor( (int)m_level, (char)BZip2Mode.None );
					break;
				case CompressionMethod.BWT:
					if( reading ) m_decompressor = new ManagedBZip2Decompressor( (char)BZip2Mode.PreSort );
					else m_compressor = new ManagedBZip2Compressor( (int)m_level, (char)BZip2Mode.PreSort );
					break;
				case CompressionMethod.PPMd:
					if( m_ppmdAssembly == null )
						m_ppmdAssembly = LoadAssemblyByDisplayName( "Melmeto.Compression.Compression.PPMd" );
					if( reading ) m_decompressor = new ManagedPPMdDecompressor( m_ppmdAssembly );
					else m_compressor = new ManagedPPMdCompressor( m_ppmdAssembly );
					break;
				case CompressionMethod.LZMA:
					if( reading ) m_decompressor = new ManagedLZMADecompressor();
					else m_compressor = new ManagedLZMACompressor( m_level );
					break;
				default:
					throw new ArgumentException( "Unknown compression method." );
			}
		}

		private void StartReading()
		{
			if( m_reading )
				return;
			if( m_writing )
				throw new NotSupportedException( "The stream was opened for writing." );

			m_reading = true;
			CreateEngine( true );
			// leaveOpen is true, so closing the DeflateStream never closes the inner stream;
			// Dispose alone decides that through Transient.
			if( m_method == CompressionMethod.Deflated && m_decompressor == null )
				m_deflateStream = new DeflateStream( m_innerStream, CompressionMode.Decompress, true );
		}

		private void StartWriting()
		{
			if( m_writing )
				return;
			if( m_reading )
				throw new NotSupportedException( "The stream was opened for reading." );

			m_writing = true;
			CreateEngine( false );
			if( m_method == CompressionMethod.Deflated && m_compressor == null )
			{
				// Maps levels as follows: None becomes NoCompression, anything below Normal
				// becomes Fastest, and Normal or higher becomes Optimal.
				System.IO.Compression.CompressionLevel level = ( m_level == CompressionLevel.None )
					? System.IO.Compression.CompressionLevel.NoCompression
					: ( m_level < CompressionLevel.Normal ? System.IO.Compression.CompressionLevel.Fastest : System.IO.Compression.CompressionLevel.Optimal );
				m_deflateStream = new DeflateStream( m_innerStream, level, true );
			}
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();
			if( buffer == null )
				throw new ArgumentNullException( "buffer" );

			StartReading();

			try
			{
				if( m_deflateStream != null )
					return m_deflateStream.Read( buffer, offset, count );

				if( m_decompressor == null )
					return m_innerStream.Read( buffer, offset, count );

				// One Decompress call can take input and give no output, so the loop keeps reading
				// until bytes come out or the end is reached. It reuses a single 32 KB input
				// buffer.
				while( m_outputCount == 0 && !m_endOfStream )
				{
					if( m_inputBuffer == null )
						m_inputBuffer = new byte[ 32768 ];

					int read = m_innerStream.Read( m_inputBuffer, 0, m_inputBuffer.Length );
					// A read of 0 tells the engine no more input is coming. The engine may also
					// set endOfData itself when it finds the end of compressed data before the
					// input runs out.
					bool endOfData = ( read == 0 );
					int remaining;
					m_outputOffset = 0;
					m_outputCount = m_decompressor.Decompress( m_inputBuffer, 0, read, ref endOfData, out m_output, out remaining );
					if( endOfData )
					{
						m_endOfStream = true;
						m_remaining = remaining;
					}
				}

				// Hands out at most count bytes and keeps the rest for the next call. Example: 100
				// bytes buffered and count 40 gives 40, then the offset moves to 40 and the
				// buffered count drops to 60. A result of 0 means the end of the stream or a count
				// of 0.
				int result = Math.Min( count, m_outputCount );
				if( result > 0 )
				{
					Buffer.BlockCopy( m_output, m_outputOffset, buffer, offset, result );
					m_outputOffset += result;
					m_outputCount -= result;
				}
				return result;
			}
			catch( InvalidDataException except )
			{
				throw new CompressionException( "The compressed data is invalid.", except );
			}
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			CheckIfDisposed();
			if( buffer == null )
				throw new ArgumentNullException( "buffer" );

			StartWriting();

			if( m_deflateStream != null )
			{
				m_deflateStream.Write( buffer, offset, count );
				return;
			}

			if( m_compressor == null )
			{
				m_innerStream.Write( buffer, offset, count );
				return;
			}

			// Skips the engine for an empty write, so the only call with no data is the final one
			// made in Dispose.
			if( count == 0 )
				return;

			byte[] compressed;
			// false marks this as a block that is not the last. The engine may hold data back and
			// return 0.
			int size = m_compressor.Compress( buffer, offset, count, false, out compressed );
			if( size > 0 )
				m_innerStream.Write( compressed, 0, size );
		}

		public override bool CanRead
		{
			get { return !m_disposed && !m_writing && m_innerStream.CanRead; }
		}

		public override bool CanWrite
		{
			get { return !m_disposed && !m_reading && m_innerStream.CanWrite; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
			CheckIfDisposed();
			if( m_deflateStream != null )
				m_deflateStream.Flush();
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

		/// <summary>
		/// The try writes the end of the compressed data first. The finally disposes the engine and
		/// closes the inner stream even if that final write throws.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( !m_disposed )
			{
				m_disposed = true;
				if( disposing )
				{
					try
					{
						if( m_deflateStream != null )
						{
							// Closing the deflate stream writes the end of the compressed data;
							// the inner stream stays open (leaveOpen).
							m_deflateStream.Close();
						}
						else if( m_writing && m_compressor != null )
						{
							byte[] compressed;
							// An empty final call (true) makes the engine give out whatever it
							// still holds, along with its closing data.
							int size = m_compressor.Compress( new byte[ 0 ], 0, 0, true, out compressed );
							if( size > 0 )
								m_innerStream.Write( compressed, 0, size );
						}
					}
					finally
					{
						// A constructed stream holds at most one engine, so the compressor is
						// tried first and then the decompressor.
						IDisposable disposable = ( m_compressor as IDisposable ) ?? ( m_decompressor as IDisposable );
						if( disposable != null )
							disposable.Dispose();
						// With Transient set, the caller keeps ownership of the inner stream and
						// must close it.
						if( !m_transient )
							m_innerStream.Close();
					}
				}
			}
			base.Dispose( disposing );
		}

		private void CheckIfDisposed()
		{
			if( m_disposed )
				throw new ObjectDisposedException( "CompressedStream", "Cannot access a stream once it has been closed." );
		}
	}
}
