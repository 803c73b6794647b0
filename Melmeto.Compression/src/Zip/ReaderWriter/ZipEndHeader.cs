/*
 * Holds the values of a ZIP end-of-central-directory record and of its Zip64 end record and
 * locator as internal fields, which other reader and writer code fills and reads directly; only
 * the archive comment is public.
 */
using System;

namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipEndHeader
    {
        internal const uint Zip64Signature = 0x06064B50;
        internal const uint Zip64LocatorSignature = 0x07064B50;
        internal const uint Signature = 0x06054B50;

        internal long m_currentOffset;
        internal uint m_currentDiskNumber = 0xFFFFFFFF;
        internal uint m_centralDiskNumber;
        internal ulong m_nbCentralOnCurrDisk;
        internal ulong m_nbCentralHeaders;
        internal ulong m_centralDirSize;
        internal long m_centralDirOffset;
        internal ushort m_zipCommentLength;
        internal string m_zipComment = string.Empty;

        internal uint m_zip64EndHeaderDisk;
        internal long m_zip64EndHeaderOffset;

        public string ZipComment
        {
            get
            {
                return m_zipComment;
            }
            set
            {
                // The limit matches the 16-bit length field: a 65535-character comment is stored,
                // while a 65536-character one throws before either field changes.
                if (value.Length > 0xFFFF)
                {
                    throw new ArgumentException("The zip comment can not exceed 65535 characters.");
                }
                m_zipCommentLength = (ushort)value.Length;
                m_zipComment = value;
            }
        }
    }
}
