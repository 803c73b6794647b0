/*
 * Hands a managed stream to native (COM) code as an IStream. Reads, writes and seeks go straight to
 * the wrapped stream; Dispose flushes it. The wrapped stream stays open and is owned by the caller.
 * (Kept here beside its only caller, 031's Commtouch filter; its namespace is Melmeto.Common.Win32's.)
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Melmeto.Common.Win32.Stream
{
    public class ManagedToNativeStreamAdaptor : IStream, IDisposable
    {
        private System.IO.Stream stream;

        public ManagedToNativeStreamAdaptor(System.IO.Stream stream)
        {
            this.stream = stream;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // Reads at most cb bytes into pv from offset 0. The byte count actually read is stored
            // only when the native caller passed a pointer for it.
            int read = stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            stream.Write(pv, 0, cb);
            // Reports cb as written, since Stream.Write takes the whole buffer or throws.
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The cast relies on the IStream origins (set, current, end as 0, 1, 2) having the
            // same values as SeekOrigin Begin, Current and End.
            long position = stream.Seek(dlibMove, (System.IO.SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize)
        {
            stream.SetLength(libNewSize);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // Copies in 8192-byte chunks until cb bytes are copied or the source runs out. For
            // example, cb = 20000 reads 8192, 8192 and 3616. Both out counts receive the same
            // total.
            byte[] buffer = new byte[8192];
            long total = 0;
            while (total < cb)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - total));
                if (read <= 0) break;
                pstm.Write(buffer, read, IntPtr.Zero);
                total += read;
            }
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt64(pcbRead, total);
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt64(pcbWritten, total);
        }

        public void Commit(int grfCommitFlags)
        {
            stream.Flush();
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = 2; // STGTY_STREAM
            pstatstg.cbSize = stream.Length;
        }

        public void Clone(out IStream ppstm)
        {
            // The clone wraps the same stream, so it shares its position with this adaptor rather
            // than keeping its own.
            ppstm = new ManagedToNativeStreamAdaptor(stream);
        }

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Flush();
                // Clearing the field makes a second Dispose do nothing, and the wrapped stream is
                // flushed but not closed.
                stream = null;
            }
        }
    }
}
