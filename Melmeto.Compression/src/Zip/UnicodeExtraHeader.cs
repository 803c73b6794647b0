/*
 * Parses and emits the Unicode extra field that carries an item's name and comment as UTF-16LE
 * text. Read checks the two character counts against the field size, then copies the decoded text
 * into the item header. Write builds the field from the transient character arrays and returns the
 * byte count it reports. CreateInstance returns this same object instead of a new one.
 */
namespace Melmeto.Compression.Zip
{
    using System;
    using System.IO;
    using System.Text;

    using Melmeto.Compression.Utils.Exceptions;

    /// <summary>
    /// The Unicode extra header (0x554E): the item's name and comment in UTF-16LE, after two
    /// 16-bit character counts (name, then comment; the comment goes in the central header only).
    /// </summary>
    internal class UnicodeExtraHeader : ExtraHeader
    {
        public const short UnicodeSignature = 0x554E;

        public UnicodeExtraHeader()
            : base(UnicodeSignature)
        {
        }

        public override ExtraHeader CreateInstance(ItemHeader header)
        {
            return this;
        }

        public override bool Read(ItemHeader header, ItemHeader.TransientData transientData, byte[] data, int offset, int size,
            bool fromCentralHeader)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (data == null)
                throw new ArgumentNullException("data");
            if (offset < 0 || offset > data.Length)
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset is out of range.");
            if (size < 0 || offset + size > data.Length)
                ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size is out of range.");

            if (size < 4)
                throw new InvalidZipStructureException("The Unicode extra header's reported size is too small.");

            int nameLength = BitConverter.ToUInt16(data, offset);
            int commentLength = BitConverter.ToUInt16(data, offset + 2);
            // Counts are in characters of two bytes each. A 3-character name and a 2-character
            // comment need 4 + 5 * 2 = 14 bytes, so any size below 14 fails.
            if (4 + (nameLength + commentLength) * 2 > size)
                throw new InvalidZipStructureException("The Unicode extra header's reported size is too small.");

            // A local header read outside streaming mode is still validated, but it leaves the
            // name and comment as they were.
            if (fromCentralHeader || header.Streaming)
            {
                if (nameLength > 0)
                {
                    // Stored '/' separators become the platform separator before the name is fixed
                    // up.
                    string name = Encoding.Unicode.GetString(data, offset + 4, nameLength * 2).Replace('/', Path.DirectorySeparatorChar);
                    header.FileName = ItemHeader.FixFilename(name);
                }
                if (commentLength > 0)
                {
                    header.FileComment = Encoding.Unicode.GetString(data, offset + 4 + nameLength * 2, commentLength * 2);
                }
            }
            return true;
        }

        public override short Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer,
            bool forCentralHeader)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (writer == null)
                throw new ArgumentNullException("writer");

            // When the header asks for Unicode only on non-ASCII text and the text is plain ASCII,
            // no field is written at all, and 0 reports that nothing was written.
            if (header.UnicodeOnNonASCIIOnly && !transientData.ContainsNonASCII())
                return 0;

            char[] name = transientData.FileNameArray ?? new char[0];
            char[] comment = (forCentralHeader && transientData.FileCommentArray != null) ? transientData.FileCommentArray : new char[0];

            // The size counts only the data after the signature and size fields. For example, a
            // 5-character name with no comment gives 4 + 10 = 14.
            short size = (short)(4 + (name.Length + comment.Length) * 2);
            writer.Write(UnicodeSignature);
            writer.Write(size);
            writer.Write((ushort)name.Length);
            writer.Write((ushort)comment.Length);
            writer.Write(Encoding.Unicode.GetBytes(name));
            writer.Write(Encoding.Unicode.GetBytes(comment));

            return size;
        }
    }
}
