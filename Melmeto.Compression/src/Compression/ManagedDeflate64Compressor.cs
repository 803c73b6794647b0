namespace Melmeto.Compression.Compression
{
    using Melmeto.Compression.Compression.CompressionEngine.Managed;
    using Melmeto.Compression.Utils.Exceptions;

    /// <summary>
    /// Wraps the DotNetZip C# implementation behind the Compressor class.
    /// </summary>
    internal class ManagedDeflate64Compressor : ManagedDeflateCompressor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflate64Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        public ManagedDeflate64Compressor(int compressionLevel)
            : base(compressionLevel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflate64Compressor"/> class.
        /// </summary>
        /// <param name="compressionLevel">Compression level value; valid values are between 1..9</param>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        public ManagedDeflate64Compressor(int compressionLevel, bool useZlibHeaders)
            : base(compressionLevel, useZlibHeaders)
        {
        }

        /// <summary>
        /// Gets the compression method for this implementation.
        /// </summary>
        public override int Method
        {
            // Method 9 is passed to the engine in place of deflate's 8; the base constructor reads
            // this override.
            get { return 9; }
        }

        /// <summary>
        /// Gets the maximum amount to shift when using Zlib headers.
        /// </summary>
        public override int MaxWindowBits
        {
            // The base constructor turns this into window bits of 16 or minus 16, depending on
            // whether zlib headers are used.
            get { return 16; }
        }
    }
}
