namespace Melmeto.Compression.Compression
{
    using System;
    using Melmeto.Compression.Compression.CompressionEngine.Managed;
    using Melmeto.Compression.Utils.Exceptions;
    /// <summary>
    /// Wraps the DotNetZip C# implementation behind the Decompressor class.
    /// </summary>
    internal class ManagedDeflateDecompressor : Decompressor
    {
        /// <summary>
        /// z_stream object.
        /// </summary>
        private z_stream_s m_zstream;
        /// <summary>
        /// Buffer to hold uncompressed (output) data.
        /// </summary>
        private byte[] m_decompressionBuffer;
        /// <summary>
        /// Whether the structure of the data stream such file headers at the front and central directory at the end must be present.
        /// </summary>
        private bool m_enforceFormatIntegrity;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflateDecompressor"/> class.
        /// </summary>
        public ManagedDeflateDecompressor()
            : this(false, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflateDecompressor"/> class.
        /// </summary>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        public ManagedDeflateDecompressor(bool useZlibHeaders)
            : this(useZlibHeaders, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflateDecompressor"/> class.
        /// </summary>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        /// <param name="enforceFormatIntegrity">Whether the structure of the data stream must contain a file header at the front and central directory at the end</param>
        public ManagedDeflateDecompressor(bool useZlibHeaders, bool enforceFormatIntegrity)
        {
            // This is set before the engine starts because it decides whether the final call may
            // end without Z_STREAM_END.
            this.m_enforceFormatIntegrity = enforceFormatIntegrity;

            // Engine failures become CompressionException, public exception types pass through,
            // and anything else is wrapped in CompressionInternalException.
            try
            {
                this.m_zstream = new z_stream_s();

                // Per the zlib convention, a negative value selects raw deflate, while a positive
                // value expects a zlib header and trailer.
                int windowBits = useZlibHeaders ? this.MaxWindowBits : -this.MaxWindowBits;

                // Method and MaxWindowBits are virtual calls in the constructor, so derived
                // overrides apply here.
                if (XZLib.InflateInit2(ref this.m_zstream, this.Method, windowBits) != ReturnCode.Z_OK)
                {
                    throw new CompressionException("Unable to initialize the managed deflate decompression engine.");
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
            get { return 8; }
        }

        /// <summary>
        /// Gets the maximum amount to shift when using Zlib headers.
        /// </summary>
        public virtual int MaxWindowBits
        {
            get { return 15; }
        }

        /// <summary>
        /// Decompresses a buffer of data.
        /// </summary>
        /// <param name="buffer">Buffer containing compressed data.</param>
        /// <param name="offset">Offset read compressed data from.</param>
        /// <param name="count">Amount of data to decompress.</param>
        /// <param name="endOfData">Flag indicating the end of the input stream.</param>
        /// <param name="decompressed">Buffer containing the decompressed data.</param>
        /// <param name="remaining">The number of unused bytes in the input buffer.</param>
        /// <returns>The size of the decompressed data.</returns>
        public override int Decompress(byte[] buffer, int offset, int count, ref bool endOfData, out byte[] decompressed, out int remaining)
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


            // Zero input before any input was consumed counts as an empty stream; endOfData is set
            // to true and the engine is not called.
            if (count == 0 && this.m_zstream.total_in == 0)
            {
                endOfData = true;
                decompressed = new byte[0];
                remaining = 0;
                return 0;
            }

            try
            {
                int decompSize;

                // tweak output buffer size if we only have a small amount of data to Decompress
                decompSize = count * 2;           // roughly compression does 50% (at most), so we use 200%
                this.m_zstream.next_in = buffer;
                this.m_zstream.next_in_index = (uint)offset;
                this.m_zstream.avail_in = (uint)count;

                if (count == 0) // ... but if finishing off, buffer needn't be so large
                {
                    decompSize = 65536;
                }

                // The buffer is reused and only grows; a larger existing buffer is offered whole.
                if (this.m_decompressionBuffer == null || this.m_decompressionBuffer.Length < decompSize)
                {
                    this.m_decompressionBuffer = new byte[decompSize];
                }
                else
                {
                    decompSize = this.m_decompressionBuffer.Length;
                }

                this.m_zstream.next_out = this.m_decompressionBuffer;
                this.m_zstream.next_out_index = 0;
                this.m_zstream.avail_out = (uint)decompSize;

                // total_out is cumulative, so the output and write position for this call are
                // measured from here.
                ulong startTotalOut = this.m_zstream.total_out;

                if (endOfData)
                {
                    /* First, terminate the stream
                     * --------------------------
                     * Both DotNetZip and zlib need to know this is the end of the input stream so they can set up their
                     * internal data structures ready for decompression at the end of decompression.
                     * zlib needs to be told the end of the input stream to ensure that it can tell whether its data has been
                     * prematurely truncated and raise an error if it has.
                     * DotNetZip needs to be told the end of input stream for the same reasons; although an IOException will be raised
                     * when a truncation is detected, the question arises as to whether this is detected early enough to detect errors
                     * without raising memory access exceptions. It's a lot safer - stability-wise - to tell DotNetZip it's the end of input.
                     * We do this by appending a byte to the input buffer (remember: the user buffer could be read-only).
                     * This is acceptable, because we know this is the end of the stream (i.e. this is the last time that
                     * this method will be called for this decompression session).
                     */
                    byte[] extendedBuffer = new byte[count + 1];
                    if (count > 0)
                    {
                        Array.Copy(buffer, offset, extendedBuffer, 0, count);
                    }

                    this.m_zstream.next_in = extendedBuffer;
                    this.m_zstream.next_in_index = 0;
                    this.m_zstream.avail_in = (uint)(count + 1);

                    /* Now decompress the stream
                     * ------------------------
                     */
                    ReturnCode retValue = XZLib.Inflate(ref this.m_zstream, FlushValue.Z_FINISH);

                    // decompress over and over until Z_STREAM_END or some error is returned
                    while (retValue == ReturnCode.Z_OK || retValue == ReturnCode.Z_BUF_ERROR)
                    {
                        // Some data remains in the input buffer. We need to grow output buffer before residual data is read.
                        decompSize += (decompSize < 268435456) ? decompSize : 134217728;// buffer growth factor (128)

                        // New buffer allocated will be < buffer.Length * 2 to prevent Zip Bombs of type I
                        byte[] newBuffer = new byte[decompSize];
                        // Copying keeps the output produced earlier in this call.
                        this.m_decompressionBuffer.CopyTo(newBuffer, 0);
                        this.m_decompressionBuffer = newBuffer;

                        // update buffer parameters (next_in stays same - already finished input)
                        this.m_zstream.next_out = this.m_decompressionBuffer;
                        // Writing resumes after the output already produced.
                        this.m_zstream.next_out_index = (uint)(this.m_zstream.total_out - startTotalOut);
                        this.m_zstream.avail_out = (uint)decompSize - (uint)(this.m_zstream.total_out - startTotalOut);

                        // call decompression routine
                        ulong prevTotalOut = this.m_zstream.total_out;
                        retValue = XZLib.Inflate(ref this.m_zstream, FlushValue.Z_FINISH);

                        // A pass with no new output ends the loop as a data error, so it cannot
                        // loop forever.
                        if (prevTotalOut == this.m_zstream.total_out)
                        {
                            // if no data was returned by the decompressor, we got an empty chunk
                            // we'll convert this to an error by setting the return code to Z_DATA_ERROR
                            retValue = ReturnCode.Z_DATA_ERROR;
                        }
                    }

                    /* Must remove trailing byte (because we appended it)
                     * --------------------------
                     * Remember, if the user passed more than one byte to be decompressed,
                     * we will never have been told how much of the input buffer was actually read,
                     * so zip DotNetZip will believe it has not read any input yet because
                     * it gets the size of the buffer we passed including our wasted extra byte.
                     * So, we fixup the size here, by removing our extra byte from
                     * the count of unused input.
                     */
                    if (this.m_zstream.avail_in > 0)
                    {
                        // The appended byte is taken out of the unused count, so remaining refers
                        // only to the caller's input.
                        this.m_zstream.avail_in--;
                    }

                    // check overall success...
                    if (retValue == ReturnCode.Z_STREAM_END || (!this.m_enforceFormatIntegrity))
                    {
                        decompSize = (int)(this.m_zstream.total_out - startTotalOut);
                    }
                    else
                    {
                        throw new CompressionException("Expected end of stream not found");
                    }
                }
                else
                {
                    FlushValue flushValue = FlushValue.Z_NO_FLUSH;
                    if (count == 0)
                    {
                        // Zero input on a non-final call asks for a sync flush of pending output.
                        flushValue = FlushValue.Z_SYNC_FLUSH;
                    }

                    // call decompression routine
                    ReturnCode retValue = XZLib.Inflate(ref this.m_zstream, flushValue);

                    // resize buffer if more room is required
                    while (this.m_zstream.avail_out == 0 && this.m_zstream.avail_in != 0)
                    {
                        // Some data remains in the input buffer. We need to grow output buffer before residual data is read.
                        decompSize += (decompSize < 268435456) ? decompSize : 134217728;// buffer growth factor (128)

                        // New buffer allocated will be < buffer.Length * 2 to prevent Zip Bombs of type I
                        byte[] newBuffer = new byte[decompSize];
                        this.m_decompressionBuffer.CopyTo(newBuffer, 0);
                        this.m_decompressionBuffer = newBuffer;

                        // update output buffer parameters
                        this.m_zstream.next_out = this.m_decompressionBuffer;
                        // Writing resumes after the output produced so far in this call.
                        this.m_zstream.next_out_index = (uint)(this.m_zstream.total_out - startTotalOut);
                        this.m_zstream.avail_out = (uint)decompSize - (uint)(this.m_zstream.total_out - startTotalOut);

                        // call DotNetZip routine
                        retValue = XZLib.Inflate(ref this.m_zstream, flushValue);
                    }

                    // check overall success
                    if (retValue == ReturnCode.Z_OK || (retValue == ReturnCode.Z_BUF_ERROR && count == 0))
                    {
                        // normal return; with no input and no pending output, no progress is not an error
                        decompSize = (int)(this.m_zstream.total_out - startTotalOut);
                    }
                    else if (retValue == ReturnCode.Z_STREAM_END)
                    {
                        decompSize = (int)(this.m_zstream.total_out - startTotalOut);
                        endOfData = true;
                    }
                    else
                    {
                        throw new CompressionException("Expected end of stream not found");
                    }
                }
                // The internal buffer is always returned, even for zero bytes; only the first
                // decompSize bytes are valid until the next call.
                decompressed = this.m_decompressionBuffer;
                remaining = (int)this.m_zstream.avail_in;

                return decompSize;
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
