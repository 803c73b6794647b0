/*
 * Collects the numeric signatures that mark each ZIP record type (central and local file headers,
 * data descriptors, and the end records with their Zip64 forms), together with the tags and fixed
 * values of the AES, Zip64 and Unicode extra fields.
 */
namespace Melmeto.Compression.Zip.ReaderWriter
{
    internal class ReaderWriterConstants
    {
        public const uint CentralSignature = 0x02014B50;
        public const uint LocalSignature = 0x04034B50;
        public const uint DescriptorSignature = 0x08074B50;
        public const uint Zip64EndHeaderSignature = 0x06064B50;
        public const uint Zip64EndHeaderLocatorSignature = 0x07064B50;
        public const uint EndHeaderSignature = 0x06054B50;
        /// <summary>
        /// Extra-field tags are 16-bit values, unlike the 32-bit record signatures above.
        /// </summary>
        public const ushort AesExtraHeaderSignature = 0x9901;
        public const short AesVendorVersion = 0x0002;
        public const short AesVendorID = 0x4541;
        public const short Zip64ExtraHeaderSignature = 0x0001;
        public const short UnicodeExtraHeaderSignature = 0x554E;
        public const uint UnicodeExtraHeaderInnerSignature = 0x5843554E;
    }
}
