namespace Melmeto.Compression.Compression
{
    using System;

    using Melmeto.Compression.Compression.CompressionEngine.Managed;
    using Melmeto.Compression.Utils.Exceptions;

    /// <summary>
    /// Wraps the BZip2 C# implementation behind the Compressor class.
    /// </summary>
    internal class ManagedBZip2Compressor : Compressor
    {
        /// <summary>
        /// BZLib BZStream object.
        /// </summary>
        private BZLib.bz_stream m_bzstream;
        /// <summary>
        /// Buffer to hold compressed data.
        /// </summary>
        private byte[] m_compressionBuffer;
        /// <summary>
        /// Flag to indicate that Flush() has been called consequetively.
        /// </summary>
        private bool m_flushCalled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format; valid values are between 0..9</param>
        /// <param name="workFactor">The compressor's work factor; valid values are between 0..250</param>
        /// <param name="verbosity">Compressor verbosity value; valid values are 0..4</param>
        public ManagedBZip2Compressor(int compressionLevel, char bSmallSig, int workFactor, int verbosity)
        {
            // Engine failures become CompressionException, public exception types pass through
            // unchanged, and anything else is wrapped in CompressionInternalException.
            try
            {
                this.m_bzstream = new BZLib.bz_stream();

                // The engine takes the arguments in the order level, verbosity, work factor,
                // bSmallSig, which differs from this constructor's parameter order.
                if (BZLib.BZ2_bzCompressInit(ref this.m_bzstream, compressionLevel, verbosity, workFactor, bSmallSig) != BZLib.BZReturnValue.BZ_OK)
                {
                    throw new CompressionException("Unable to initialize the managed BZip2 compression engine.");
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
        /// Initializes a new instance of the <see cref="ManagedBZip2Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format; valid values are between 0..9</param>
        /// <param name="workFactor">The compressor's work factor; valid values are between 0..250</param>
        public ManagedBZip2Compressor(int compressionLevel, char bSmallSig, int workFactor)
            : this(compressionLevel, bSmallSig, workFactor, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        /// <param name="bSmallSig">Byte to decode if this stream is in the correct format; valid values are between 0..9</param>
        public ManagedBZip2Compressor(int compressionLevel, char bSmallSig)
            : this(compressionLevel, bSmallSig, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedBZip2Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        public ManagedBZip2Compressor(int compressionLevel)
            : this(compressionLevel, '\0', 0, 0)
        {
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

                // A zero-length, non-final call right after a flush returns a fresh empty array
                // without touching the engine, so repeated flushes add no output.
                if (count == 0 && this.m_flushCalled && !endOfData)
                {
                    compressed = new byte[0];
                    return 0;
                }

                // tweak output buffer size if we only have a small amount of data to compress
                if (count > 0)
                {
                    // The output estimate for a chunk is input plus one ninth plus 12; for
                    // example, 900 bytes give 900 + 100 + 12 = 1012.
                    compSize = count + count / 9 + 12;
                    this.m_bzstream.next_in = buffer;
                    this.m_bzstream.next_in_index = (uint)offset;
                    this.m_bzstream.avail_in = (uint)count;
                }
                else
                {    // ... but if finishing off, buffer needn't be so large
                    // With no input, the request is a flush or a finish, so it starts from 64 KiB
                    // and the input pointers are cleared so the engine sees nothing new.
                    compSize = 65536;
                    this.m_bzstream.next_in = null;
                    this.m_bzstream.next_in_index = 0;
                    this.m_bzstream.avail_in = 0;
                }

                // The output buffer is reused across calls and only grows; when it is already
                // larger, compSize takes its full length so avail_out covers all of it.
                if (this.m_compressionBuffer == null || this.m_compressionBuffer.Length < compSize)
                {
                    this.m_compressionBuffer = new byte[compSize];
                }
                else
                {
                    compSize = this.m_compressionBuffer.Length;
                }

                // total_out is cumulative over the stream, so this call's output is measured
                // against this snapshot, which also gives the write position inside the buffer.
                ulong startTotalOut = this.m_bzstream.total_out;
                BZLib.BZReturnValue retValue = BZLib.BZReturnValue.BZ_FINISH_OK;

                if (endOfData)
                {
                    // compSize grows before the first pass too, so finishing always gets at least
                    // 64 KiB more room than the estimate.
                    do
                    {
                        // increment buffer size by same increment as used internally by bzip2
                        compSize += 65536;

                        // expand buffer size if required
                        if (this.m_compressionBuffer.Length < compSize)
                        {
                            byte[] newBuffer = new byte[compSize];
                            // Copying keeps the output already written by earlier passes, which
                            // sits before next_out_index.
                            this.m_compressionBuffer.CopyTo(newBuffer, 0);
                            this.m_compressionBuffer = newBuffer;
                        }

                        // update output buffer parameters
                        this.m_bzstream.next_out = this.m_compressionBuffer;
                        // Each pass resumes writing where the previous pass stopped, and avail_out
                        // is only the room left after it.
                        this.m_bzstream.next_out_index = (uint)(this.m_bzstream.total_out - startTotalOut);
                        this.m_bzstream.avail_out = (uint)compSize - (uint)(this.m_bzstream.total_out - startTotalOut);

                        // call bzip2 compression routine
                        retValue = BZLib.BZ2_bzCompress(ref this.m_bzstream, BZLib.BZActions.BZ_FINISH);
                    }
                    while (retValue == BZLib.BZReturnValue.BZ_FINISH_OK);

                    // check overall success
                    if (retValue == BZLib.BZReturnValue.BZ_STREAM_END)
                    {
                        // After stream end the engine is released, so this instance cannot
                        // compress again.
                        compSize = (int)(this.m_bzstream.total_out - startTotalOut);
                        BZLib.BZ2_bzCompressEnd(ref this.m_bzstream);
                    }
                    else
                    {
                        // Any other code also releases the engine before throwing, so a failed
                        // finish leaves no engine state behind.
                        if (retValue == BZLib.BZReturnValue.BZ_FINISH_OK)
                        {
                            // this branch shouldn't occur because the loop above only ends on another return value
                            BZLib.BZ2_bzCompressEnd(ref this.m_bzstream);
                            throw new CompressionException("BZIP2: Out of compressor buffer");
                        }

                        BZLib.BZ2_bzCompressEnd(ref this.m_bzstream);
                        throw new CompressionException("BZIP2: Expected end of stream not found");
                    }
                }
                else
                {
                    BZLib.BZActions action = BZLib.BZActions.BZ_RUN;
                    // The flag is cleared on every non-final call, so only back-to-back flushes
                    // are skipped.
                    this.m_flushCalled = false;
                    if (count == 0)
                    {
                        this.m_flushCalled = true;
                        // A zero-length, non-final call is a flush request, which forces out
                        // pending compressed data.
                        action = BZLib.BZActions.BZ_FLUSH;
                    }

                    do
                    {
                        // update output buffer parameters
                        this.m_bzstream.next_out = this.m_compressionBuffer;
                        this.m_bzstream.next_out_index = (uint)(this.m_bzstream.total_out - startTotalOut);
                        this.m_bzstream.avail_out = (uint)compSize - (uint)(this.m_bzstream.total_out - startTotalOut);

                        // call bzip2 compression routine
                        retValue = BZLib.BZ2_bzCompress(ref this.m_bzstream, action);

                        // resize buffer if more room is required
                        if (this.m_bzstream.avail_out == 0 && (this.m_bzstream.avail_in != 0 || retValue == BZLib.BZReturnValue.BZ_FLUSH_OK))
                        {
                            // Room grows by 64 KiB only while the buffer is full and input is
                            // still unread or a flush still has output pending.
                            compSize += 65536;

                            // expand buffer size if required
                            if (this.m_compressionBuffer.Length < compSize)
                            {
                                byte[] newBuffer = new byte[compSize];
                                this.m_compressionBuffer.CopyTo(newBuffer, 0);
                                this.m_compressionBuffer = newBuffer;
                            }
                        }

                        // this loop runs until there is no more RAM in
                        // the system or the input data has been consumed
                    }
                    while ((this.m_bzstream.avail_out == 0 && this.m_bzstream.avail_in != 0) || BZLib.BZReturnValue.BZ_FLUSH_OK == retValue);

                    // check success of above compression
                    if (retValue == BZLib.BZReturnValue.BZ_RUN_OK || retValue == BZLib.BZReturnValue.BZ_FLUSH_OK)
                    {
                        // A flush that has finished reports BZ_RUN_OK; any code other than run or
                        // flush OK is an error here.
                        compSize = (int)(this.m_bzstream.total_out - startTotalOut);
                    }
                    else
                    {
                        throw new CompressionException("BZIP2: Expected end of stream not found");
                    }
                }

                // The internal buffer is returned and may be longer than the result; only the
                // first compSize bytes are valid, and the next call overwrites them.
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
