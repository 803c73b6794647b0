/*
 * Exposes a SecureString as a forward-only stream. The first Read copies the whole string into
 * unmanaged memory; that and later reads hand out its bytes in order, counting how many have been
 * given. Writing decodes the bytes with a stateful decoder and appends each character to the
 * string. Dispose zeroes and frees the unmanaged copy, and disposes the string only when the
 * stream created it. GetItem returns a read-only copy of the string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Melmeto.Common;

namespace Melmeto.IO
{
    /// <summary>
    /// A stream over a <see cref="SecureString"/>: reading gives the characters in the encoding (UTF-16),
    /// writing appends the decoded characters. The clear text only stays in unmanaged memory that is
    /// zeroed when the stream is done with it.
    /// </summary>
    public class SecureStringStream : Stream, IItemProvider<SecureString>
    {
        private readonly SecureString m_String;
        private readonly Encoding m_Encoding;
        private readonly Decoder m_Decoder;
        /// <summary>
        /// This is true only when the stream created the string, and it decides whether Dispose
        /// disposes that string.
        /// </summary>
        private readonly bool m_IsOwned;
        /// <summary>
        /// The pointer is zero until the first Read. From then until Dispose it holds the unmanaged
        /// copy of the string.
        /// </summary>
        private IntPtr m_UnmanagedBuffer;
        private int m_BytesRead;

        /// <summary>
        /// An empty stream that owns a new secure string, to be written to.
        /// </summary>
        public SecureStringStream()
            : this(Encoding.Unicode)
        {
        }

        public SecureStringStream(Encoding encoding)
            : this(new SecureString(), encoding, true)
        {
        }

        /// <summary>
        /// A stream over the caller's secure string, which is left undisposed.
        /// </summary>
        public SecureStringStream(SecureString value)
            : this(value, Encoding.Unicode)
        {
        }

        public SecureStringStream(SecureString value, Encoding encoding)
            : this(value, encoding, false)
        {
        }

        private SecureStringStream(SecureString value, Encoding encoding, bool isOwned)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            m_String = value;
            m_Encoding = encoding;
            m_Decoder = encoding.GetDecoder();
            m_IsOwned = isOwned;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            // Once the string is read-only, whether its owner set that or MakeReadOnly was called,
            // the stream is no longer writable.
            get { return !m_String.IsReadOnly(); }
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

        /// <summary>
        /// A read-only copy of the characters read or written so far.
        /// </summary>
        public SecureString GetItem()
        {
            // GetItem returns a copy, so the stream's own string stays writable. The caller owns
            // the copy and disposes it.
            var copy = m_String.Copy();
            copy.MakeReadOnly();
            return copy;
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckBuffer(buffer, offset, count);
            // Reads hand out the raw UTF-16 copy of the string, so any other encoding would not
            // match the bytes that come back.
            if (!Equals(m_Encoding, Encoding.Unicode))
            {
                throw new NotSupportedException("Only UTF-16 (Encoding.Unicode) can be read from a secure string stream");
            }
            if (m_UnmanagedBuffer == IntPtr.Zero)
            {
                m_UnmanagedBuffer = Marshal.SecureStringToGlobalAllocUnicode(m_String);
                m_BytesRead = 0;
            }
            // Each character takes two bytes. A five-character string gives 10 bytes: reads of 4
            // return 4, 4, 2 and then 0, and the 0 ends the stream.
            var remaining = m_String.Length * 2 - m_BytesRead;
            var toRead = Math.Min(remaining, count);
            if (toRead > 0)
            {
                // The offset is added through Int64 so that the address arithmetic also holds in
                // 64-bit processes.
                Marshal.Copy(new IntPtr(m_UnmanagedBuffer.ToInt64() + m_BytesRead), buffer, offset, toRead);
                m_BytesRead += toRead;
            }
            return toRead;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckBuffer(buffer, offset, count);
            // The decoder keeps a character split across two writes (as a crypto stream's blocks can).
            var chars = new char[m_Decoder.GetCharCount(buffer, offset, count)];
            try
            {
                // The array is sized by asking the decoder for a character count, which does not
                // change its state; GetChars then consumes the bytes. In UTF-16, writing 3 bytes
                // appends one character and holds the third byte until the next write completes
                // it.
                var n = m_Decoder.GetChars(buffer, offset, count, chars, 0);
                for (var i = 0; i < n; i++)
                {
                    m_String.AppendChar(chars[i]);
                }
            }
            finally
            {
                // The managed copy of the clear text is cleared even when AppendChar throws, for
                // example because the string is read-only.
                Array.Clear(chars, 0, chars.Length);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The unmanaged copy is zeroed and freed whether or not disposing is true. The string
            // is disposed only when disposing is true and the stream owns it, so a caller's own
            // string stays usable.
            if (m_UnmanagedBuffer != IntPtr.Zero)
            {
                Marshal.ZeroFreeGlobalAllocUnicode(m_UnmanagedBuffer);
                m_UnmanagedBuffer = IntPtr.Zero;
            }
            if (disposing && m_IsOwned)
            {
                m_String.Dispose();
            }
            base.Dispose(disposing);
        }

        private static void CheckBuffer(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // The check compares count with the room left in the buffer instead of computing
            // offset + count, which cannot overflow. A 10-byte buffer with offset 8 has room for 2
            // bytes, so a count of 3 fails.
            if (offset < 0 || count < 0 || buffer.Length - offset < count)
            {
                throw new ArgumentOutOfRangeException("count", "The region is outside the buffer");
            }
        }
    }
}
