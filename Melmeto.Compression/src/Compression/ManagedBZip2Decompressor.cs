namespace Melmeto.Compression.Compression
{
    using System;

    using Melmeto.Compression.Compression.CompressionEngine.Managed;
    using Melmeto.Compression.Utils.Exceptions;

    /// <summary>
    /// Wraps the BZip2 C# implementation behind the Decompressor class.
    /// </summary>
    internal class ManagedBZip2Decompressor : Decompressor
    {
        /// <summary>
        /// BZLib BZStream object.
        /// </summary>
        private BZLib.bz_stream m_bzstream;
        /// <summary>
        /// Buffer to hold uncompressed (output) data.
        /// </summary>
        private byte[] m_decompressionBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Decompressor"/> class.
        /// </summary>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format;
        /// valid values are between 0..9</param>
        /// <param name="small">The decompress method to be used;
        /// when set to True, use a memory optimised decompressor method
        /// that consumes 2300KB of RAM to decompress BZip2-compressed data.</param> 
        /// <param name="verbosity">Decompressor verbosity value; valid values are 0..4</param>
        public ManagedBZip2Decompressor(char bSmallSig, bool small, int verbosity)
        {
            // Engine failures become CompressionException, public exception types pass through,
            // and anything else is wrapped in CompressionInternalException.
            try
            {
                this.m_bzstream = new BZLib.bz_stream();

                // Arguments go to the engine in the order verbosity, small, bSmallSig.
                if (BZLib.BZ2_bzDecompressInit(ref this.m_bzstream, verbosity, small, bSmallSig) != BZLib.BZReturnValue.BZ_OK)
                {
                    throw new CompressionException("Unable to initialize the managed BZip2 decompression engine.");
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
        /// Initializes a new instance of the <see cref="ManagedBZip2Decompressor"/> class.
        /// </summary>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format; valid values are between 0..9</param>
        /// <param name="small">The decompress method to be used; when set to True, use a memory optimised decompressor method that consumes 2300KB of RAM to decompress BZip2-compressed data</param> 
        public ManagedBZip2Decompressor(char bSmallSig, bool small)
            : this(bSmallSig, small, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Decompressor"/> class.
        /// </summary>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format; valid values are between 0..9</param>
        public ManagedBZip2Decompressor(char bSmallSig)
            : this(bSmallSig, false, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Decompressor"/> class.
        /// </summary>
        public ManagedBZip2Decompressor()
            : this('\0', false, 0)
        {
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

            // Zero input before any input was ever consumed counts as an empty stream: endOfData
            // is set to true and the engine is never called.
            if (count == 0 && this.m_bzstream.total_in == 0)
            {
                endOfData = true;
                decompressed = new byte[0];
                remaining = 0;
                return 0;
            }

            int decompSize;

            try
            {
                // tweak output buffer size if we only have a small amount of data to Decompress
                decompSize = count * 2;           // roughly compression does 50% (at most), so we use 200%
                this.m_bzstream.next_in = buffer;
                this.m_bzstream.next_in_index = (uint)offset;
                this.m_bzstream.avail_in = (uint)count;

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

                this.m_bzstream.next_out = this.m_decompressionBuffer;
                this.m_bzstream.next_out_index = 0;
                this.m_bzstream.avail_out = (uint)decompSize;

                // total_out is cumulative, so this call's output and its write position are
                // measured from this snapshot.
                ulong startTotalOut = this.m_bzstream.total_out;
                int appendedBytes = 0;

                if (endOfData)
                {
                    /* First, terminate the stream
                     * --------------------------
                     * Many (de)compressors need to know this is the end of the input stream so they can set up their
                     * internal data structures ready for decompression at the end of decompression.
                     * We do this by appending a byte to the input buffer (remember: the user buffer could be read-only).
                     * This is acceptable, because we know this is the end of the stream (i.e. this is the last time that
                     * this method will be called for this decompression session).
                     */
                    byte[] extendedBuffer = new byte[count + 1];
                    if (count > 0)
                    {
                        Array.Copy(buffer, offset, extendedBuffer, 0, count);
                    }
                    this.m_bzstream.next_in = extendedBuffer;
                    this.m_bzstream.next_in_index = 0;
                    this.m_bzstream.avail_in = (uint)(count + 1);
                    appendedBytes = 1;

                    /* Now decompress the stream
                     * ------------------------
                     */
                    BZLib.BZReturnValue retValue = BZLib.BZ2_bzDecompress(ref this.m_bzstream);

                    // decompress over and over until Z_STREAM_END or some error is returned
                    while (retValue == BZLib.BZReturnValue.BZ_OK || retValue == BZLib.BZReturnValue.BZ_OUTBUFF_FULL)
                    {
                        // update buffer parameters
                        this.m_bzstream.next_out = this.m_decompressionBuffer;
                        // Writing resumes after the output produced so far in this call.
                        this.m_bzstream.next_out_index = (uint)(this.m_bzstream.total_out - startTotalOut);
                        this.m_bzstream.avail_out = (uint)decompSize - (uint)(this.m_bzstream.total_out - startTotalOut);

                        // call decompression routine
                        ulong prevTotalOut = this.m_bzstream.total_out;
                        retValue = BZLib.BZ2_bzDecompress(ref this.m_bzstream);

                        // A pass that produces nothing despite free output space ends the loop,
                        // so a stalled engine cannot spin forever.
                        if (prevTotalOut == this.m_bzstream.total_out && this.m_bzstream.avail_out != 0)
                        {
                            // could not write any output data, no point in growing the output buffer
                            break;
                        }
                        else if (this.m_bzstream.avail_in != 0 || this.m_bzstream.avail_out == 0)
                        {
                            // Some data remains in the input buffer or the output buffer is full. We need to grow output buffer before residual data is read.
                            decompSize += (decompSize < 268435456) ? decompSize : 134217728;// buffer growth factor (128)

                            // New buffer allocated will be < buffer.Length * 2 to prevent Zip Bombs of type I
                            byte[] newBuffer = new byte[decompSize];
                            // Copying keeps the output already produced in this call.
                            this.m_decompressionBuffer.CopyTo(newBuffer, 0);
                            this.m_decompressionBuffer = newBuffer;
                        }
                    }

                    // check overall success (because we appended a byte, it is now in the unused input buffer buffer)
                    if (retValue == BZLib.BZReturnValue.BZ_STREAM_END)
                    {
                        // The engine is released after finishing, so this instance cannot
                        // decompress again.
                        decompSize = (int)(this.m_bzstream.total_out - startTotalOut);
                        BZLib.BZ2_bzDecompressEnd(ref this.m_bzstream);
                    }
                    else
                    {
                        // The engine is also released on failure before throwing.
                        BZLib.BZ2_bzDecompressEnd(ref this.m_bzstream);
                        throw new CompressionException("BZIP2: Expected end of stream not found");
                    }
                }
                else
                {
                    BZLib.BZReturnValue retValue = BZLib.BZReturnValue.BZ_OK;

                    do
                    {
                        // update buffer parameters
                        this.m_bzstream.next_out = this.m_decompressionBuffer;
                        this.m_bzstream.next_out_index = (uint)(this.m_bzstream.total_out - startTotalOut);
                        this.m_bzstream.avail_out = (uint)decompSize - (uint)(this.m_bzstream.total_out - startTotalOut);

                        // call decompression routine
                        retValue = BZLib.BZ2_bzDecompress(ref this.m_bzstream);

                        // The buffer grows whenever input is left after a pass; otherwise a full
                        // buffer would stop progress.
                        if (this.m_bzstream.avail_in != 0)
                        {
                            // Some input data remains uncompressed after the decompression pass.
                            // To avoid a deadlock, we must increase the output buffer size.
                            decompSize += (decompSize < 268435456) ? decompSize : 134217728;// buffer growth factor (128)

                            // New buffer allocated will be < buffer.Length * 2 to prevent Zip Bombs of type I
                            byte[] newBuffer = new byte[decompSize];
                            this.m_decompressionBuffer.CopyTo(newBuffer, 0);
                            this.m_decompressionBuffer = newBuffer;
                        }
                    }
                    while ((this.m_bzstream.avail_out == 0 && this.m_bzstream.avail_in > 0) && (retValue == BZLib.BZReturnValue.BZ_OK));

                    // check success of decompression pass
                    if (retValue == BZLib.BZReturnValue.BZ_OK)
                    {
                        // normal return
                        decompSize = (int)(this.m_bzstream.total_out - startTotalOut);
                    }
                    else if (retValue == BZLib.BZReturnValue.BZ_STREAM_END)
                    {
                        // Stream end before the caller's final call is reported back through
                        // endOfData.
                        decompSize = (int)(this.m_bzstream.total_out - startTotalOut);
                        endOfData = true;
                    }
                    else
                    {
                        throw new CompressionException("BZIP2: Expected end of stream not found");
                    }
                }

                // No output yields null here, not an empty array.
                if (decompSize > 0)
                {
                    decompressed = this.m_decompressionBuffer;
                }
                else
                {
                    decompressed = null;
                }
                // remaining is the count of the caller's input bytes the engine left unread.
                remaining = (int)this.m_bzstream.avail_in - appendedBytes;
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

            return decompSize;
        }
    }
}
