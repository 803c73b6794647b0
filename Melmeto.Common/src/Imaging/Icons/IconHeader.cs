/*
 * Holds the 6-byte icon file header: a reserved short, a type where 1 means icon, and the entry
 * count. The three shorts are read from or written to a stream in that order.
 */
using System.IO;

namespace Melmeto.Common.Imaging.Icons
{
    internal class IconHeader
    {
        /// <summary>
        /// Always 0
        /// </summary>
        public short _reserved;

        /// <summary>
        /// Always 1
        /// </summary>
        public short _type;

        public short _count;

        public static int layoutSize = 6;

        /// <summary>
        /// A new header describes an icon with no images, so Count must be set to the number of
        /// entries before Save.
        /// </summary>
        public IconHeader()
        {
            _reserved = 0;
            _type = 1;
            _count = 0;
        }

        public IconHeader(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            _reserved = br.ReadInt16();
            _type = br.ReadInt16();
            _count = br.ReadInt16();
        }

        public bool IsIcon
        {
            get
            {
                return _type == 1;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                // Counts above short.MaxValue wrap in the cast.
                _count = (short)value;
            }
        }

        public void Save(Stream stream)
        {
            BinaryWriter br = new BinaryWriter(stream);
            br.Write(_reserved);
            br.Write(_type);
            br.Write(_count);
            br.Flush();
        }
    }
}
