using System;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// This is a extra header for zip item headers, adding support for AES
    /// encryption of zip items.
    /// </summary>
    /// <remarks>
    /// This class supports reading and writing from any .NET language.
    /// </remarks>
    /// <seealso cref="T:Melmeto.Compression.Zip.ExtraHeader"></seealso>
    internal class AesExtraHeader : ExtraHeader
    {
        #region Constants (3) 

        /// <summary>
        /// The hex signature of the AES extra header data chunk.
        /// </summary>
        public const ushort AesSignature = 0x9901;
        /// <summary>
        /// The AES encryption version
        /// </summary>
        public const short VendorVersion = 0x02; // required by the WinZip spec
        /// <summary>
        /// Every AES header must contain the two bytes 'AE'
        /// </summary>
        public const short VendorID = 0x4541; // "AE"
        #endregion Constants 

        #region Constructors (1) 

        /// <summary>
        /// Creates a new verison of this AesExtraHeader class
        /// </summary>
        public AesExtraHeader()
            : base(unchecked((short)AesSignature))
        {
        }
        #endregion Constructors 

        #region Public Properties 

        /// <summary>
        /// Gets a value indicating whether this instance is volatile.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is volatile; otherwise, <c>false</c>.
        /// </value>
        public override Boolean Volatile
        {
            // The AES header is rebuilt from the item header's encryption settings, so it is
            // marked volatile instead of being kept as a saved record.
            get { return true; }
        }
        #endregion Public Properties 

        #region Methods (3) 

        // Public Methods (3) 

        /// <summary>
        /// Creates a new instance of this extra header
        /// </summary>
        /// <param name="header">The Item Header calling this method</param>
        /// <returns>A new version of this <see cref="T:Melmeto.Compression.Zip.ExtraHeader" />.</returns>
        public override ExtraHeader CreateInstance(ItemHeader header)
        {
            // Returns the same shared instance; it holds no per-item state, since Read writes its
            // results onto the item header.
            return this;
        }

        /// <summary>
        /// This will read the AES extra header that buids the encryptions header
        /// </summary>
        /// <param name="header">The header for the zip item that we will modify
        /// to support AES encryption</param>
        /// <param name="transientData">The transient data for this header</param>
        /// <param name="data">The data stream that contains the AES header</param>
        /// <param name="offset">
        /// The offset of the AES header within the data stream
        /// </param>
        /// <param name="size">the size of the AES header</param>
        /// <param name="fromCentralHeader">True if we are obtaining the extra header from the global header segment</param>
        /// <returns>
        /// Whether the read of the AES header succeeded or not
        /// </returns>
        public override bool Read(ItemHeader header, ItemHeader.TransientData transientData, byte[] data, int offset, int size, bool fromCentralHeader)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (offset < 0 || offset > data.Length)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset is out of range.");
            }

            // Checking offset first keeps offset + size meaningful; the sum could still overflow
            // int for very large values.
            if (size < 0 || offset + size > data.Length)
            {
                ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size is out of range.");
            }

            // The AES data is 7 bytes: version (2), vendor ID (2), strength (1) and the actual
            // compression method (2).
            if (size < 7)
            {
                throw new InvalidZipStructureException("The FileTimes extra header's reported size is too small.");
            }

            // BitConverter reads in machine byte order, which matches the little-endian zip format
            // on the little-endian platforms .NET Framework runs on.
            Int16 headerVersion = BitConverter.ToInt16(data, offset);
            Int16 vendorId = BitConverter.ToInt16(data, offset + 2);
            Byte aesStrength = data[offset + 4];
            Int16 compressionMethod = BitConverter.ToInt16(data, offset + 5);

            if (headerVersion != 0x01 && headerVersion != 0x02)
            {
                throw new FileSystemNotSupportedException("Unknown AES extra header version.", null);
            }

            if (vendorId != VendorID)
            {
                throw new FileSystemNotSupportedException("Unknown AES extra header vendor ID.", null);
            }

            if (aesStrength < 1 || aesStrength > 3)
            {
                throw new InvalidZipStructureException("The AES extra header contains an invalid strength value.");
            }

            // Strength maps to key bits as 1 to 128, 2 to 192 and 3 to 256.
            Int32 encryptionStrength = (aesStrength * 64) + 64;

            // The item's stored compression method is replaced with the real one carried in this
            // header.
            header.CompressionMethod = (ZipCompressionMethod)(UInt16)compressionMethod;
            // The compression level is derived after the method is set because it depends on the
            // new method.
            header.CompressionLevel = ItemHeader.ToCompressionLevel(header.CompressionMethod, header.GeneralBitFlags);
            header.EncryptionMethod = EncryptionMethod.WinZipAes;
            header.EncryptionStrength = encryptionStrength;
            header.EncryptionVendorVersion = headerVersion;

            return true;
        }

        /// <summary>
        /// This will write the AES encryption header to the zip file. We are compatible with
        /// the WinZip AES specification outlined at http://www.winzip.com/aes_info.htm
        /// </summary>
        /// <param name="header">The zip item header that will be recording that the
        /// zip item is AES protected, via adding this extra header via the extra header collection</param>
        /// <param name="transientData">The transient data for this header</param>
        /// <param name="writer">The file that this zip archive is being added to</param>
        /// <param name="forCentralHeader">Indicates whether the extra header
        /// is being written to the central or local header segment</param>
        /// <returns>
        /// The total number of bytes of this extra header, including the FPLEN (file protection length) bytes
        /// which for our class is the total number of data bytes of this extra header, not counting the two bytes for Extra Header Id
        /// See the zip specification (appnote.txt) for more information
        /// </returns>
        /// <exception cref="FileSystemInternalException">If the extra header cannot
        /// be written to the zip file for some reason</exception>
        public override Int16 Write(ItemHeader header, ItemHeader.TransientData transientData, System.IO.BinaryWriter writer,
        Boolean forCentralHeader)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Nothing is written for items without AES encryption, and the returned size of 0
            // tells the caller no bytes were added.
            if (!header.Encrypted || header.EncryptionMethod != EncryptionMethod.WinZipAes)
            {
                return 0;
            }

            writer.Write(Signature); //2byte signature

            ////Extra field content data section (11 bytes)
            // (FPLEN) Data Size
            writer.Write((short)7); //2 bytes

            // AES data section (7 bytes)
            //2 bytes - ie only AE and 00 bytes are used to id the encrypted item
            writer.Write(VendorVersion);
            //2 bytes - ie only AE and 00 bytes are used to id the encrypted item
            writer.Write(VendorID);

            // This reverses the mapping in Read: 256 bits gives (256 - 64) / 64 = 3.
            Int32 aesStrength = (header.EncryptionStrength - 64) / 64;

            // By this point the signature, data size, version and vendor ID have already been
            // written, so a bad strength leaves a partial header in the stream.
            if (aesStrength < 1 || aesStrength > 3)
            {
                throw new FileSystemInternalException("Unexpected encryption strength while writing AES extra header.");
            }

            //1 byte  whether its 128, 192, or 256 bit
            writer.Write((byte)aesStrength); 

            //2 bytes - zipitem being encrypted actual compression method
            writer.Write((ushort)header.CompressionMethod);
            // total number of bytes that represent this extra header
            return (11);
        }
        #endregion Methods 
    }
}
