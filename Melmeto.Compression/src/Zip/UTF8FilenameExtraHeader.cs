/*
 * Reads and writes a ZIP extra field that carries an entry's file name in UTF-8 next to the raw
 * name bytes. Its data is one version byte, a 4-byte CRC-32 of the raw file name, then the UTF-8
 * name. Read checks the version and the CRC before it replaces the header's file name. Write skips
 * the field when the header asks for it only on non-ASCII names and the name is all ASCII. Both
 * rely on the header having filled TransientData before the call.
 */
namespace Melmeto.Compression.Zip
{
    #region Using directives
    using System;
    using System.IO;
    using System.Text;

    using Melmeto.Compression.Utils.Exceptions;
    using Melmeto.Compression.Utils.Streams;
    #endregion

    internal class UTF8FilenameExtraHeader : ExtraHeader
    {
        public const short UTF8FilenameSignature = 0x7075;

        public UTF8FilenameExtraHeader()
            : base(UTF8FilenameSignature)
        {
        }

        /// <summary>
        /// The same object is returned for every header: it holds no per-entry fields, and the
        /// decoded name goes into the ItemHeader that is passed in.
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

            // One version byte plus a 4-byte CRC, so a field of exactly 5 bytes holds an empty
            // name.
            const int minSize = 5;
            if (size < minSize)
            {
                throw new InvalidZipStructureException("The Info-Zip Unicode path extra header's reported size is too small.");
            }

            // Check version
            byte version = data[offset];
            offset++;
            if (version != 0x01)
            {
                // Returning false for an unknown version leaves the name from the main header in
                // place.
                return false;
            }

            // Check CRC
            uint nameCrc = BitConverter.ToUInt32(data, offset);
            offset += 4;
            if (transientData.RawFileName == null)
            {
                // Should never be the case.
                throw new InvalidOperationException("ItemHeader for \"" + header.FileName + "\" didn't provide a raw filename to UTF8FilenameExtraHeader.Read().");
            }
            // The CRC is taken over the raw name bytes from the main header, so a field whose CRC
            // disagrees is not describing that name and is ignored (false) rather than treated as
            // an error.
            uint crc = ChecksumStream.CalculateCrc32(transientData.RawFileName, 0, transientData.RawFileName.Length, 0);
            if (crc != nameCrc)
            {
                return false;
            }

            // filename 
            int strSize = size - minSize;
            if (strSize > 0)
            {
                // Stored names use '/', so they are converted to the local separator before
                // FixFilename runs.
                string name = Encoding.UTF8.GetString(data, offset, strSize).Replace('/', Path.DirectorySeparatorChar);
                offset += strSize;
                name = ItemHeader.FixFilename(name);

                // The decoded name is applied only when reading the central header or a streamed
                // entry; other local-header reads still validate the field but leave FileName
                // unchanged.
                if (fromCentralHeader || header.Streaming)
                {
                    header.FileName = name;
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

            // A zero return means nothing was written for this field.
            if (header.UnicodeOnNonASCIIOnly && !transientData.FileNameContainsNonASCII)
            {
                // Don't write it, name is simple-old ASCII.
                return 0;
            }

            if (transientData.FileNameArray == null)
            {
                // Should never be the case.
                throw new InvalidOperationException("ItemHeader for \"" + header.FileName + "\" didn't provide a filename char array to UTF8FilenameExtraHeader.Write().");
            }

            if (transientData.RawFileName == null)
            {
                // Should never be the case.
                throw new InvalidOperationException("ItemHeader for \"" + header.FileName + "\" didn't provide a raw filename to UTF8FilenameExtraHeader.Write().");
            }

            writer.Write(UTF8FilenameSignature);

            const short minSize = 5;
            byte[] filenameBytes = Encoding.UTF8.GetBytes(transientData.FileNameArray);
            // Data length is 5 plus the UTF-8 byte count; for "é.txt" that is 5 + 6 = 11.
            short size = (short)(minSize + filenameBytes.Length);
            writer.Write(size);

            writer.Write((byte)1);

            uint nameCrc = ChecksumStream.CalculateCrc32(transientData.RawFileName, 0, transientData.RawFileName.Length, 0);
            writer.Write(nameCrc);

            if (filenameBytes.Length > 0)
            {
                writer.Write(filenameBytes);
            }

            // The returned size covers the data only, not the 2-byte signature and the 2-byte
            // length written before it.
            return size;
        }
    }
}
