namespace Melmeto.Compression.Compression
{
    using System;

    using Melmeto.Compression.Compression.CompressionEngine.Managed;
    using Melmeto.Compression.Utils.Exceptions;

    /// <summary>
    /// Wraps the DotNetZip C# implementation behind the Compressor class.
    /// </summary>
    internal class ManagedDeflateCompressor : Compressor
    {
        /// <summary>
        /// z_stream object.
        /// </summary>
        private z_stream_s m_zstream;
        /// <summary>
        /// Buffer to hold compressed data.
        /// </summary>
        private byte[] m_compressionBuffer;
        /// <summary>
        /// Flag to indicate that Flush() has been called consequetively.
        /// </summary>
        private bool m_flushCalled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflateCompressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        public ManagedDeflateCompressor(int compressionLevel)
            : this(compressionLevel, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflateCompressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        public ManagedDeflateCompressor(int compressionLevel, bool useZlibHeaders)
        {
            // Engine failures become CompressionException, public exception types pass through
            // unchanged, and anything else is wrapped in CompressionInternalException.
            try
            {
                this.m_zstream = new z_stream_s();

                // Per the zlib convention, negative window bits select raw deflate with no zlib
                // header or trailer, and positive values add the zlib wrapper.
                int windowBits = useZlibHeaders ? this.MaxWindowBits : -this.MaxWindowBits;

                // Method and MaxWindowBits are virtual calls made from the constructor, so a
                // derived override takes effect here even before its own constructor body runs;
                // memory level 8 is passed.
                if (XZLib.DeflateInit2(this.m_zstream, compressionLevel, this.Method, windowBits, 8, CompressionStrategy.Z_DEFAULT_STRATEGY) != ReturnCode.Z_OK)
                {
                    throw new CompressionException("Unable to initialize the managed deflate compression engine.");
                }
            }
            catch (CompressionException)
            {
                throw;
            }
            catch (Exception e)
            {
                if (ExceptionFilter.IsPublicException(e))
                {
                    throw;
                }

                throw new CompressionInternalException(e);
            }
        }

        /// <summary>
        /// Gets the compression method for this implementation.
        /// </summary>
        public virtual int Method
        {
            // Method 8 is deflate.
            get { return 8; }
        }

        /// <summary>
        /// Gets the maximum amount to shift when using Zlib headers.
        /// </summary>
        public virtual int MaxWindowBits
        {
            // 15 bits gives a 32 KiB window.
            get { return 15; }
        }

        /// <summary>
        /// Compresses a buffer of data.
        /// </summary>
        /// <param name="buffer">Buffer containing uncompressed data.</param>
        /// <param name="offset">Offset read uncompressed data from.</param>
        /// <param name="count">Amount of data to compress.</param>
        /// <param name="endOfData">Flag whether this is the final compress call.</param>
        /// <param name="compressed">Buffer containing the compressed data.</param>
        /// <returns>The size of the compressed data.</returns>
        public override int Compress(byte[] buffer, int offset, int count, bool endOfData, out byte[] compressed)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "The buffer parameter cannot be null.");
            }

            if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset parameter must be zero.");
            }

            if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter cannot be less than zero.");
            }

            if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter exceeds the buffer's remaining length after offset.");
            }

            try
            {
                int compSize = 0;

                // A zero-length, non-final call right after a flush returns an empty array and
                // skips the engine.
                if (count == 0 && this.m_flushCalled && !endOfData)
                {
                    compressed = new byte[0];
                    return 0;
                }

                // tweak output buffer size if we only have a small amount of data to compress
                if (count > 0)
                {
                    // as per zlib docs, buffer size must be at least 0.1% larger than source plus 12 bytes
                    compSize = count + count / 9 + 12;
                    this.m_zstream.next_in = buffer;
                    this.m_zstream.next_in_index = (uint)offset;
                    this.m_zstream.avail_in = (uint)count;
                }
                else
                {    // ... but if finishing off, buffer needn't be so large
                    compSize = 65536;
                    this.m_zstream.next_in = null;
                    this.m_zstream.next_in_index = 0;
                    this.m_zstream.avail_in = 0;
                }

                // The buffer is reused and only grows; a larger existing buffer is offered whole.
                if (this.m_compressionBuffer == null || this.m_compressionBuffer.Length < compSize)
                {
                    this.m_compressionBuffer = new byte[compSize];
                }
                else
                {
                    compSize = this.m_compressionBuffer.Length;
                }

                // update output buffer parameters
                this.m_zstream.next_out = this.m_compressionBuffer;
                // Output always starts at the front of the buffer, because the earlier result is
                // no longer needed.
                this.m_zstream.next_out_index = 0;
                this.m_zstream.avail_out = (uint)compSize;

                // total_out is cumulative, so this call's size is the difference from this
                // snapshot.
                ulong startTotalOut = this.m_zstream.total_out;
                ReturnCode retValue;

                if (endOfData)
                {
                    // call compression routine
                    retValue = XZLib.Deflate(this.m_zstream, FlushValue.Z_FINISH);

                    // compress over and over until Z_STREAM_END is returned...
                    // ... this code never executes the body of the while because
                    // the size of the buffer created is always big enough to hold the
                    // result of compressing in a single pass
                    while (retValue == ReturnCode.Z_OK)
                    {
                        // increment buffer size by same increment as used internally by zlib
                        compSize += 65536;
                        byte[] newBuffer = new byte[compSize];
                        // Growing copies the existing output so that bytes already produced in
                        // this call survive.
                        this.m_compressionBuffer.CopyTo(newBuffer, 0);
                        this.m_compressionBuffer = newBuffer;

                        // update buffer parameters (next_in stays same - already finished input)
                        this.m_zstream.next_out = this.m_compressionBuffer;
                        // Writing resumes after the output produced so far in this call.
                        this.m_zstream.next_out_index = (uint)(this.m_zstream.total_out - startTotalOut);
                        this.m_zstream.avail_out = (uint)compSize - (uint)(this.m_zstream.total_out - startTotalOut);

                        // call compression routine
                        retValue = XZLib.Deflate(this.m_zstream, FlushValue.Z_FINISH);
                    }

                    // check overall success/failure
                    if (retValue == ReturnCode.Z_STREAM_END)
                    {
                        // Only Z_STREAM_END counts as success when finishing.
                        compSize = (int)(this.m_zstream.total_out - startTotalOut);
                    }
                    else
                    {
                        throw new CompressionException("Expected end of stream not found");
                    }
                }
                else
                {
                    FlushValue action = FlushValue.Z_NO_FLUSH;
                    // The flag is cleared on every non-final call, so only consecutive flushes are
                    // skipped.
                    this.m_flushCalled = false;
                    if (count == 0)
                    {
                        this.m_flushCalled = true;
                        // Zero input with no end of data means a sync flush, which makes all
                        // output so far decodable.
                        action = FlushValue.Z_SYNC_FLUSH;
                    }

                    // call compression routine with action
                    retValue = XZLib.Deflate(this.m_zstream, action);

                    // resize buffer if more room is required
                    while (this.m_zstream.avail_out == 0 && this.m_zstream.avail_in != 0)
                    {
                        compSize += 65536;
                        byte[] newBuffer = new byte[compSize];
                        this.m_compressionBuffer.CopyTo(newBuffer, 0);
                        this.m_compressionBuffer = newBuffer;

                        // update output buffer parameters
                        this.m_zstream.next_out = this.m_compressionBuffer;
                        this.m_zstream.next_out_index = (uint)(this.m_zstream.total_out - startTotalOut);
                        this.m_zstream.avail_out = (uint)compSize - (uint)(this.m_zstream.total_out - startTotalOut);

                        // call compression routine
                        retValue = XZLib.Deflate(this.m_zstream, action);
                    }

                    // check overall success
                    if (retValue == ReturnCode.Z_OK)
                    {
                        compSize = (int)(this.m_zstream.total_out - startTotalOut);
                    }
                    else
                    {
                        throw new CompressionException("Expected end of stream not found");
                    }
                }

                // The internal buffer is returned and only the first compSize bytes are valid
                // until the next call.
                compressed = this.m_compressionBuffer;

                return compSize;
            }
            catch (CompressionException)
            {
                throw;
            }
            catch (Exception e)
            {
                if (ExceptionFilter.IsPublicException(e))
                {
                    throw;
                }

                throw new CompressionInternalException(e);
            }
        }
    }
}
