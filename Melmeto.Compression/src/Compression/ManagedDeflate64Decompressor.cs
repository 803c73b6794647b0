namespace Melmeto.Compression.Compression
{
    /// <summary>
    /// Wraps the DotNetZip C# implementation behind the Decompressor class.
    /// </summary>
    internal class ManagedDeflate64Decompressor : ManagedDeflateDecompressor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflate64Decompressor"/> class.
        /// </summary>
        public ManagedDeflate64Decompressor()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflate64Decompressor"/> class.
        /// </summary>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        public ManagedDeflate64Decompressor(bool useZlibHeaders)
            : base(useZlibHeaders, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedDeflate64Decompressor"/> class.
        /// </summary>
        /// <param name="useZlibHeaders">Whether to use zlib or deflate headers</param>
        /// <param name="enforceFormatIntegrity">Whether the structure of the data stream must contain a file header at the front and central directory at the end</param>
        public ManagedDeflate64Decompressor(bool useZlibHeaders, bool enforceFormatIntegrity)
            : base(useZlibHeaders, enforceFormatIntegrity)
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
            // Depending on the header choice, the base constructor passes 16 or minus 16 as window
            // bits.
            get { return 16; }
        }
    }
}
