/*
 * Reads and writes the ZIP64 extra field, which holds 64-bit values for entry fields that are
 * saturated in the ordinary header. The values come in a fixed order: uncompressed size,
 * compressed size, local header offset, then disk number. Each value is present only when its
 * ordinary field has reached the 32-bit or 16-bit maximum. Read relies on the ordinary header
 * fields already being loaded, because those saturated values decide which 64-bit values to
 * expect. Write derives the same presence flags from the header's current values.
 */
namespace Melmeto.Compression.Zip
{
    #region Using directives
    using System;
    using System.IO;

    using Melmeto.Compression.Utils.Exceptions;
    #endregion

    internal class Zip64ExtraHeader : ExtraHeader
    {
        public const short Zip64Signature = 0x0001;

        public Zip64ExtraHeader()
            : base(Zip64Signature)
        {
        }

        // This "extra" header is filled "last" (resulting in rewiting Local and Central headers)
        public override bool Volatile
        {
            get { return true; }
        }

        /// <summary>
        /// A single shared instance: every value read is stored on the ItemHeader argument.
        /// </summary>
        public override ExtraHeader CreateInstance(ItemHeader header)
        {
            // This extra header is a single instance.
            return this;
        }

        public override bool Read(ItemHeader header, ItemHeader.TransientData transientData, byte[] data, int offset, int size,
            bool fromCentralHeader)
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
            if (size < 0 || offset + size > data.Length)
            {
                ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size is out of range.");
            }

            // In a local header the two sizes are stored as a pair, so a saturated size of either
            // kind means both are present. For example, a local header with only UncompressedSize
            // saturated expects 16 bytes, while a central header with only CompressedSize
            // saturated expects 8.
            bool has64Uncompressed = header.UncompressedSize >= uint.MaxValue || (header.CompressedSize >= uint.MaxValue && !fromCentralHeader);
            // set has64Compressed = true if has64Uncompressed so that we don't duplicate the zip64 header in the local header
            bool has64Compressed = header.CompressedSize >= uint.MaxValue || (has64Uncompressed && !fromCentralHeader);
            // This is set before any value is checked, so an entry is marked as having the field
            // even when neither size is saturated.
            header.HasZip64ExtraHeader = true;

            if (has64Uncompressed)
            {
                if (size < sizeof(ulong))
                {
                    throw new InvalidZipStructureException("The Zip64 extra header's reported size is too small.");
                }
                header.UncompressedSize = (long)BitConverter.ToUInt64(data, offset);
                size -= sizeof(ulong);
                offset += sizeof(ulong);
            }

            if (has64Compressed)
            {
                if (size < sizeof(ulong))
                {
                    throw new InvalidZipStructureException("The Zip64 extra header's reported size is too small.");
                }
                header.CompressedSize = (long)BitConverter.ToUInt64(data, offset);
                size -= sizeof(ulong);
                offset += sizeof(ulong);
            }

            // Only the central header carries the offset and the disk number, and each is read
            // only when its 32-bit or 16-bit field is at its maximum.
            if (fromCentralHeader)
            {
                if (header.LocalHeaderOffset >= uint.MaxValue)
                {
                    if (size < sizeof(ulong))
                    {
                        throw new InvalidZipStructureException("The Zip64 extra header's reported size is too small.");
                    }
                    header.LocalHeaderOffset = (long)BitConverter.ToUInt64(data, offset);
                    size -= sizeof(ulong);
                    offset += sizeof(ulong);
                }
                if (header.LocalHeaderDisk >= ushort.MaxValue)
                {
                    if (size < sizeof(uint))
                    {
                        throw new InvalidZipStructureException("The Zip64 extra header's reported size is too small.");
                    }
                    header.LocalHeaderDisk = BitConverter.ToUInt32(data, offset);
                    size -= sizeof(uint);
                    offset += sizeof(uint);
                }
            }
            return true;
        }

        public override short Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer,
            bool forCentralHeader)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // A streamed entry's local header still gets the field, even with no values, so that
            // space exists for values filled in later.
            bool stream = header.Streaming;
            bool has64Uncompressed = header.UncompressedSize >= uint.MaxValue;
            bool has64Compressed = header.CompressedSize >= uint.MaxValue;

            // PKWARE won't store size on one DWORD and compressed size on 64 bits.
            if (!forCentralHeader && has64Uncompressed != has64Compressed)
            {
                has64Compressed = has64Uncompressed = true;
            }

            bool has64Local = forCentralHeader && !(header.LocalHeaderOffset < uint.MaxValue);
            bool has64Disk = forCentralHeader && !(header.LocalHeaderDisk < ushort.MaxValue);

            int size;
            // Each present value adds 8 bytes and the disk number adds 4, so the data is at most
            // 28 bytes.
            size = (has64Uncompressed ? sizeof(ulong) : 0) +
                   (has64Compressed ? sizeof(ulong) : 0) +
                   (has64Local ? sizeof(ulong) : 0) +
                   (has64Disk ? sizeof(uint) : 0);
            if (size == 0)
            {
                // An empty field is dropped except in a streaming local header, where the
                // signature and a zero length are still written.
                if (!stream || forCentralHeader)
                {
                    // Don't write this header.
                    return 0;
                }
            }

            writer.Write(Zip64ExtraHeader.Zip64Signature);
            writer.Write((UInt16)size);

            if (has64Uncompressed)
            {
                writer.Write((ulong)header.UncompressedSize);
            }
            if (has64Compressed)
            {
                writer.Write((ulong)header.CompressedSize);
            }

            if (has64Local)
            {
                writer.Write((ulong)header.LocalHeaderOffset);
            }
            if (has64Disk)
            {
                writer.Write(header.LocalHeaderDisk);
            }
            // The return value is the data length only, without the 4 bytes of signature and
            // length prefix.
            return (short)size;
        }
    }
}
