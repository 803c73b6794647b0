using System;
using System.IO;
using Melmeto.Compression.Utils.Dates;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Extra header for extended timestamps, storing the modified, accessed and creation times as
    /// 32-bit Unix times behind a flags byte.
    /// </summary>
    internal class ExtendedTimeStampExtraHeader : ExtraHeader
    {
        public const Int16 ExtendedTimeStampSignature = 21589;
        /// <summary>
        /// The signature value 21589 is 0x5455.
        /// </summary>
        public ExtendedTimeStampExtraHeader() : base(ExtendedTimeStampSignature) { }

        public override ExtraHeader CreateInstance(ItemHeader header)
        {
            return this;
        }

        // The modified time stored here is not used, as only the central header's file modified
        // time is used. atime is only used to set the last accessed date and ctime the creation
        // date of the item, and only when read from a local header.
        public override Boolean Read(ItemHeader header, ItemHeader.TransientData transientData,
                byte[] data, Int32 offset, Int32 size, Boolean fromCentralHeader)
        {
            if (header == null) { throw new ArgumentNullException("header"); }
            if (data == null) { throw new ArgumentNullException("data"); }
            if (offset < 0 || offset > data.Length) { ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset is out of range."); }
            if (size < 0 || offset + size > data.Length) { ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size is out of range."); }

            if (size < 1) { throw new InvalidZipStructureException("The Extended TimeStamp extra header's reported size is too small."); }

            Boolean mTimeFlag = (data[offset] & 0x01) == 0x01;
            Boolean aTimeFlag = (data[offset] & 0x02) == 0x02;
            Boolean cTimeFlag = (data[offset] & 0x04) == 0x04;
            // The flags byte is consumed here, so each time field below is read from the adjusted
            // offset and checked against the remaining size.
            offset++;
            size--;

            // if the modified flag is set
            if (mTimeFlag)
            {
                if (size < 4) { throw new InvalidZipStructureException("The Extended TimeStamp extra header's reported size is too small."); }

                // not used, as we only use the central header's file modified time
                offset += 4;
                size -= 4;
            }

            // A central header holds only the modified time even when the flags show the other
            // times, so those flags are skipped there and no bytes are read for them.
            if (aTimeFlag && !fromCentralHeader)   // access time is not allowed in central header
            {
                if (size < 4) { throw new InvalidZipStructureException("The Extended TimeStamp extra header's reported size is too small."); }

                // A date that is already set is never overwritten, so the first value found wins.
                if (header.LastAccessedDateTime == DateTime.MinValue)
                    header.LastAccessedDateTime = Dates.FromUnixDateTime(BitConverter.ToUInt32(data, offset));
                offset += 4;
                size -= 4;
            }

            if (cTimeFlag && !fromCentralHeader)   // creation time is not allowed in central header
            {
                if (size < 4) { throw new InvalidZipStructureException("The Extended TimeStamp extra header's reported size is too small."); }

                if (header.CreationDateTime == DateTime.MinValue)
                    header.CreationDateTime = Dates.FromUnixDateTime(BitConverter.ToUInt32(data, offset));
                offset += 4;
                size -= 4;
            }

            return true;
        }

        public override Int16 Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer, Boolean forCentralHeader)
        {
            if (header == null) { throw new ArgumentNullException("header"); }
            if (writer == null) { throw new ArgumentNullException("writer"); }

            writer.Write(Signature);

            // The central copy is always 5 data bytes (flags plus modified time) while keeping the
            // accessed and created flags, matching the reading rule above.
            if (forCentralHeader)
            {
                Byte flags;
                // Data size counts the flags byte and one 4-byte time, not the 4 bytes of
                // signature and size.
                writer.Write((Int16)5);

                flags = 0x01;
                // flag the timestamps present in the local header, but only store the modified time
                if (header.LastAccessedDateTime != DateTime.MinValue)
                    flags |= 0x02;
                if (header.CreationDateTime != DateTime.MinValue)
                    flags |= 0x04;

                writer.Write(flags);
                writer.Write(Dates.ToUnixDateTime(header.LastModifiedDateTime));
                // 9 is the 2-byte signature, 2-byte size and 5 data bytes, unlike the AES header,
                // whose return leaves out only the signature.
                return 9;
            }
            else
            {
                // set all timestamp attributes that are not default (DateTime.MinValue)
                Byte flags = 0x01;
                // Starts at 5 for the flags byte and modified time; each extra time adds 4, so a
                // full header holds 13 data bytes and 17 bytes in total.
                Int16 data = 5;
                if (header.LastAccessedDateTime != DateTime.MinValue)
                {
                    flags |= 0x02;
                    data += 4;
                }
                if (header.CreationDateTime != DateTime.MinValue)
                {
                    flags |= 0x04;
                    data += 4;
                }

                // write the cb size first so the reader knows how far to advance
                writer.Write(data);

                // write the attribute flags
                writer.Write(flags);

                // write the timestamp attributes
                writer.Write(Dates.ToUnixDateTime(header.LastModifiedDateTime));

                // Times are written in flag bit order, which is the order Read expects.
                if ((flags & 0x02) == 0x02)
                    writer.Write(Dates.ToUnixDateTime(header.LastAccessedDateTime));

                if ((flags & 0x04) == 0x04)
                    writer.Write(Dates.ToUnixDateTime(header.CreationDateTime));

                // return the total extra header size including the 2 bytes for the signature and the 2 bytes for the size
                return (short)(data + 4);
            }
        }
    }
}
