using System;
using System.IO;
using System.Runtime.CompilerServices;
using Melmeto.Compression.Utils.Exceptions;


namespace Melmeto.Compression.Utils.Streams
{

    /// <summary>
    /// A read/write decorator stream that allows specifying event handlers that are triggered when a NotifyStream object
    /// reads from or writes to its inner stream, and when the decorator stream is closed.
    /// </summary>
    internal class NotifyStream : Stream
    {

        #region Fields and properties

        /// <summary>
        /// The inner stream to read from or write to.
        /// </summary>
        private Stream m_innerStream;

        /// <summary>
        /// <c>true</c> to indicate that the inner stream shouldn't be closed when this object is disposed.
        /// </summary>
        private bool m_transient;

        /// <summary>
        /// Flag set when the <c>NotifyStream</c> object is forbidden to read from the inner stream.
        /// </summary>
        private bool m_preventRead;

        /// <summary>
        /// Flag set when the <c>NotifyStream</c> object is forbidden to write to the inner stream.
        /// </summary>
        private bool m_preventWrite;

        /// <summary>
        /// One argument object is created per stream and reused for every event. Its buffer, offset
        /// and count are set only for the length of a read or write handler call and cleared
        /// afterwards, so a handler that keeps the object sees a null buffer and a zero count
        /// later.
        /// </summary>
        private DataNotifyStreamArgs m_notifyStreamArgs;

        /// <summary>
        /// Set once by Dispose; every member that calls CheckIfDisposed then throws
        /// ObjectDisposedException. InnerStream and the Transient getter do not check it, and
        /// InnerStream returns null after disposal.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Returns a value indicating whether the current stream supports reading (or the object's ReadingFromStream
        /// event will be raised).
        /// </summary>
        public override bool CanRead
        {
            get
            {
                CheckIfDisposed();
                // PreventRead forces this to false whatever the inner stream supports, and Read
                // tests this property, so a prevented stream throws NotSupportedException rather
                // than reading.
                return (!m_preventRead) && m_innerStream.CanRead;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get {
                CheckIfDisposed();
                return m_innerStream.CanSeek;
            }
        }

        /// <summary>
        /// Call this method to indicate that this NotifyStream object must not read
        /// from the inner stream it encapsulates. If Read() is called after calling
        /// this method, a NotSupportedException will be raised, and accessing the
        /// CanRead property will always return false.
        /// </summary>
        public void PreventRead() {
            // There is no way to clear this flag again.
            m_preventRead = true;
        }

        /// <summary>
        /// Returns a value indicating whether the current stream supports writing (or the object's WritingToStream
        /// event will be raised).
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                CheckIfDisposed();
                return (!m_preventWrite) && m_innerStream.CanWrite;
            }
        }

        /// <summary>
        /// Call this method to indicate that this NotifyStream object must not write
        /// to the inner stream it encapsulates. If Write() is called after calling
        /// this method, a NotSupportedException will be raised, and accessing the
        /// CanWrite property will always return false.
        /// </summary>
        public void PreventWrite() {
            // Like PreventRead this is one-way, and Write then throws NotSupportedException.
            m_preventWrite = true;
        }

        /// <summary>
        /// Returns the length of the inner stream encapsulated here.
        /// </summary>
        public override long Length
        {
            get
            {
                CheckIfDisposed();
                return m_innerStream.Length;
            }
        }

        /// <summary>
        /// Gets or sets the current position in the inner stream encapsulated in this
        /// NotifyStream object.
        /// </summary>
        public override long Position
        {
            get
            {
                CheckIfDisposed();
                return m_innerStream.Position;
            }
            set
            {
                CheckIfDisposed();
                m_innerStream.Position = value;
            }
        }

        /// <summary>
        /// Returns the encapsulated stream encapsulated in this NotifyStream object.
        /// </summary>
        public Stream InnerStream
        {
            get
            {
                return m_innerStream;
            }
        }

        /// <summary>
        /// Gets or sets a <c>bool</c> value indicating whether the inner stream's life cycle is transient, i.e. whether
        /// the inner stream is left open when this object is disposed.
        /// </summary>
        public bool Transient
        {
            get
            {
                return m_transient;
            }
            set
            {
                CheckIfDisposed();
                m_transient = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Triggered when some data is read from the stream that the NotifyStream object encapsulates.
        /// </summary>
        public event ReadingFromStreamEventHandler ReadingFromStream;

        /// <summary>
        /// Triggered when some data is to be written to the inner stream.
        /// </summary>
        public event WritingToStreamEventHandler WritingToStream;

        /// <summary>
        /// Triggered when the NotifyStream object is closed (via its Close() or Dispose() functions).
        /// </summary>
        public event ClosingStreamEventHandler ClosingStream;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class to encapsulate a given stream object. If the inner stream is only
        /// open for reading then any attempt to write to it will result in a <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="inner">The inner stream to encapsulate in this NotifyStream object.</param>
        /// <param name="userData">Arbitrary user data to encapsulate in notification arguments.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="inner"/> is <c>null</c>.</exception>
        public NotifyStream(Stream inner, Object userData)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            m_innerStream = inner;
            // The user data is captured once here; the same argument object, and so the same
            // UserData, goes to all three events.
            m_notifyStreamArgs = new DataNotifyStreamArgs(userData);
        }
        /// <summary>
        /// Destructor (for unmanaged resource cleanup.)
        /// </summary>
        ~NotifyStream()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose the inner stream and our resources, and unbind any event handlers. (<c>public Stream.Close()</c>
        /// will call <c>Dispose()</c>.)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // With Transient set, the caller keeps ownership of the inner stream and must
                    // close it.
                    if (!m_transient)
                    {
                        m_innerStream.Close();
                    }

                    // ClosingStream is raised after the inner stream has been closed (unless
                    // transient), and only on an explicit Dispose or Close, never from the
                    // finalizer.
                    OnClosingStream();
                }

                // Cleared on both paths, so InnerStream returns null once disposed.
                m_innerStream = null;

                // Guarded by the check above, so repeated Close or Dispose calls do nothing and
                // ClosingStream is raised at most once.
                m_disposed = true;
            }
        }

        #endregion

        #region Protected functions

        /// <summary>
        /// Checks if the object is disposed, raising <see cref="ObjectDisposedException"/> if so.
        /// </summary>
        private void CheckIfDisposed()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("NotifyStream", "Cannot access a stream once it has been closed.");
            }
        }

        /// <summary>
        /// Raises <see cref="ReadingFromStream"/> event.
        /// </summary>
        /// <param name="buffer">The buffer that was read data was saved in.</param>
        /// <param name="offset">The zero-based offset.</param>
        /// <param name="count">The number of bytes that were read into the buffer.</param>
        protected virtual void OnReadingFromStream(byte[] buffer, int offset, int count)
        {
            // Copying the delegate first means a handler removed by another thread between the
            // null test and the call cannot cause a NullReferenceException.
            ReadingFromStreamEventHandler handler = ReadingFromStream;

            if (handler != null)
            {
                m_notifyStreamArgs.SetBuffer(buffer, offset, count);
                handler(this, m_notifyStreamArgs);
                // Dropping the reference keeps the caller's buffer from being reachable through
                // the argument object between events.
                m_notifyStreamArgs.ResetBuffer();
            }
        }

        /// <summary>
        /// Raises <see cref="WritingToStream"/> event.
        /// </summary>
        protected virtual void OnWritingToStream(byte[] buffer, int offset, int count)
        {
            WritingToStreamEventHandler handler = WritingToStream;

            if (handler != null)
            {
                m_notifyStreamArgs.SetBuffer(buffer, offset, count);
                handler(this, m_notifyStreamArgs);
                m_notifyStreamArgs.ResetBuffer();
            }
        }

        /// <summary>
        /// Raises <see cref="ClosingStream"/> event.
        /// </summary>
        protected virtual void OnClosingStream()
        {
            ClosingStreamEventHandler handler = ClosingStream;

            if (handler != null)
            {
                handler(this, m_notifyStreamArgs);
            }
        }

        #endregion

        #region Public methods

        public override void Flush()
        {
            CheckIfDisposed();
            m_innerStream.Flush();
        }

        /// <summary>
        /// Sets the position within the inner stream encapsulated within this object.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckIfDisposed();
            return m_innerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            CheckIfDisposed();
            m_innerStream.SetLength(value);
        }

        /// <summary>
        /// Read data from the inner stream.
        /// </summary>
        /// <param name="buffer"> The array into which the bytes read from this stream's buffer are to placed.</param>
        /// <param name="offset"> The offset within <paramref name="buffer"/> at which to place the bytes read from this stream's buffer.</param>
        /// <param name="count"> The number of bytes to read.</param>
        /// <returns>
        /// The actual number of bytes read, which may be fewer than the requested number of bytes, but will never exceed <paramref name="count"/>.
        /// If the read is successful, the ReadingFromStream event will be raised.
        /// </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckIfDisposed();

            if (!CanRead)
            {
                throw new NotSupportedException("The NotifyStream object does not support reading.");
            }

            int bytesRead = m_innerStream.Read(buffer, offset, count);
            // Raised even when the inner read returns zero at end of stream, with a count of zero.
            // Argument checks are left to the inner stream's Read.
            OnReadingFromStream(buffer, offset, bytesRead);

            return bytesRead;
        }

        /// <summary>
        /// Write some data to the inner stream encapsulated within this object.
        /// </summary>
        /// <param name="buffer">The array containing bytes to write.</param>
        /// <param name="offset">The offset within buffer to begin writing at.</param>
        /// <param name="count">The number of bytes to write from buffer.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckIfDisposed();

            if (!CanWrite)
            {
                throw new NotSupportedException("The NotifyStream object does not support writing.");
            }

            // These checks come after the CanWrite test, so a prevented or read-only stream
            // reports NotSupportedException even for bad arguments.
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            else if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset cannot be less than zero.");
            }
            else if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count cannot be less than zero.");
            }
            else if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count exceeds the buffer's remaining length after offset.");
            }

            // Handlers run before the inner write and see the caller's own array. A handler that
            // throws stops the write, and data a handler has seen may still fail to reach the
            // inner stream.
            OnWritingToStream(buffer, offset, count);

            m_innerStream.Write(buffer, offset, count);
        }


        #endregion
    }
}
