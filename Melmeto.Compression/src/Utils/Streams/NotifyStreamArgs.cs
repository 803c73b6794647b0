using System;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// The base class for data passed to the event handlers triggered when the NotifyStream object reads from or
    /// writes to its inner stream, and when it's closed, that contains the buffer that the read data has been placed in.
    /// </summary>
    internal class NotifyStreamArgs : EventArgs
    {
        #region Fields and properties

        /// <summary>
        /// Arbitrary data that the code that is sinking this NotifyStream wants us to hang on and pass onto its
        /// event handlers.
        /// </summary>
        private Object m_userData;

        /// <summary>
        /// Gets or sets arbitrary data that the code that is sinking this NotifyStream wants us to hang on and pass onto its
        /// event handlers.
        /// </summary>
        public Object UserData
        {
            get
            {
                return m_userData;
            }
            set
            {
                // Because NotifyStream reuses one argument object, a value set here by a handler
                // is what later notifications from the same stream carry.
                m_userData = value;
            }
        }
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="userData">Arbitrary user data to encapsulate in notification arguments.</param>
        public NotifyStreamArgs(Object userData)
        {
            m_userData = userData;
        }


        #endregion
    }



    /// <summary>
    /// Data passed (along with a <see cref="NotifyStreamArgs"/> object) to any <see cref="ReadingFromStreamEventHandler"/>
    /// and <see cref="WritingToStreamEventHandler"/> whenever data is read to or writen from a <see cref="NotifyStream"/>
    /// </summary>
    internal class DataNotifyStreamArgs : NotifyStreamArgs
    {

        #region Fields and properties

        /// <summary>
        /// The buffer that the <see cref="NotifyStream"/> has read the data into or will write the data from.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// The offset the read or written data starts from.
        /// </summary>
        private int m_offset;

        /// <summary>
        /// The amount of bytes that the <see cref="NotifyStream"/> has read from or will write to the buffer.
        /// </summary>
        private int m_count;

        /// <summary>
        /// Gets the buffer that the <see cref="NotifyStream"/> has read the data into or will write the data from.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return m_buffer;
            }
        }

        /// <summary>
        /// Gets the offset the read or written data starts from.
        /// </summary>
        public int Offset
        {
            get
            {
                return m_offset;
            }
        }

        /// <summary>
        /// Gets the amount of bytes that the <see cref="NotifyStream"/> has read from or will write to the buffer.
        /// </summary>
        public int Count
        {
            get
            {
                return m_count;
            }
        }

        /// <summary>
        /// The array is referenced, not copied. For a write the event runs before the inner write
        /// with the same array, so bytes a handler changes in the range are the bytes written.
        /// </summary>
        internal void SetBuffer(byte[] buffer, int offset, int count)
        {
            m_buffer = buffer;
            m_offset = offset;
            m_count = count;
        }

        internal void ResetBuffer()
        {
            // ClosingStream handlers receive the same object in this reset state: a null buffer
            // with offset and count zero.
            m_buffer = null;
            m_offset = 0;
            m_count = 0;
        }


        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="userData">Arbitrary user data to encapsulate in notification arguments.</param>
        public DataNotifyStreamArgs(Object userData) : base(userData)
        {
        }

        #endregion
    }

}
