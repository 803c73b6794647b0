namespace Melmeto.Messaging.Transport.E2007.Converters
{
    using System;
    using System.Text;

    using Stream = System.IO.Stream;

    /// <summary>
    /// Used as a placeholder for a string & an encoding.
    /// </summary>
    internal struct EncodedStream : IDisposable
    {
        #region Fields

        /// <summary>
        /// This struct does not take a copy of its stream. Copies of an EncodedStream share one
        /// stream, so only one copy should be disposed.
        /// </summary>
        private readonly Encoding _mEncoding;

        private readonly Stream _mStream;

        #endregion

        #region Construction & Destruction

        ///<summary>Creates a new instance of <see cref="EncodedStream"/></summary>
        /// <param name="stream">
        /// The content.
        /// </param>
        /// <param name="encoding">
        /// The encoding.
        /// </param>
        public EncodedStream(Stream stream, Encoding encoding)
        {
            _mStream = stream;
            _mEncoding = encoding;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the encoding.
        /// </summary>
        public Encoding Encoding => _mEncoding;

        /// <summary>
        /// Gets the stream.
        /// </summary>
        public Stream Stream => _mStream;

        #endregion

        #region Methods

        /// <summary>
        /// Disposes of the resources.
        /// </summary>
        public void Dispose()
        {
            // This throws NullReferenceException on a default-constructed instance.
            _mStream.Dispose();
        }

        #endregion
    }
}
