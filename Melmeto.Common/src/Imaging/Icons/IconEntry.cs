/*
 * Holds one 16-byte icon directory entry, read from or written to a stream field by field through
 * BinaryReader and BinaryWriter. An entry can come from a stream, from an IconImageFormat, or as a
 * field copy of another entry. An entry built from a format has zero image size and offset until
 * the caller sets them.
 */
using System.Drawing;
using System.IO;

namespace Melmeto.Common.Imaging.Icons
{
    internal class IconEntry
    {
        private byte _width;
        private byte _height;
        private byte _colorCount;
        private byte _reserved;
        private short _planes;
        private short _bitCount;
        private int _bytesInRes;
        private int _imageOffset;

        /// <summary>
        /// Byte count of one entry as Save writes it: four bytes, two shorts and two ints.
        /// </summary>
        public static int layoutSize = 16;

        public IconEntry(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open and is left just past
            // the entry.
            BinaryReader br = new BinaryReader(stream);
            _width = br.ReadByte();
            _height = br.ReadByte();
            _colorCount = br.ReadByte();
            _reserved = br.ReadByte();
            _planes = br.ReadInt16();
            _bitCount = br.ReadInt16();
            _bytesInRes = br.ReadInt32();
            _imageOffset = br.ReadInt32();
        }

        public IconEntry(IconImageFormat format)
        {
            // The byte cast keeps the low eight bits, so a width of 256 is stored as 0, and the
            // Size getter reads it back as 256.
            _width = (byte)format.Size.Width;
            _height = (byte)format.Size.Height;
            _colorCount = 0;
            _reserved = 0;
            _planes = 1;
            _bitCount = (byte)format.BitsPerPixel;
            _bytesInRes = 0;
            _imageOffset = 0;
        }

        public IconEntry(IconEntry other)
        {
            _width = other._width;
            _height = other._height;
            _colorCount = other._colorCount;
            _reserved = other._reserved;
            _planes = other._planes;
            _bitCount = other._bitCount;
            _bytesInRes = other._bytesInRes;
            _imageOffset = other._imageOffset;
        }

        public Size Size
        {
            get
            {
                // A stored 0 stands for 256, the one size the byte field cannot hold directly.
                int width = _width == 0 ? 256 : _width;
                int height = _height == 0 ? 256 : _height;
                return new Size(width, height);
            }
            set
            {
                // Only sizes over 256 are rejected. A negative value passes and wraps in the cast;
                // for example, -1 becomes 255.
                if (value.Width > 256)
                    throw new System.OverflowException("Icon image width cannot exceed 256");
                if (value.Height > 256)
                    throw new System.OverflowException("Icon image height cannot exceed 256");
                _width = (byte)value.Width;
                _height = (byte)value.Height;
            }
        }

        public int BitsPerPixel
        {
            get
            {
                return _bitCount;
            }
            set
            {
                _bitCount = (short)value;
            }
        }

        public int ImageOffset
        {
            get
            {
                return _imageOffset;
            }
            set
            {
                _imageOffset = value;
            }
        }

        /// <summary>
        /// Byte count of this entry's image data. It is zero after the format constructor until
        /// set, and Save writes whatever value it holds.
        /// </summary>
        public int ImageSize
        {
            get
            {
                return _bytesInRes;
            }
            set
            {
                _bytesInRes = value;
            }
        }

        public void Save(Stream stream)
        {
            // The writer is flushed but not disposed, which leaves the stream open for further
            // writes.
            BinaryWriter br = new BinaryWriter(stream);
            br.Write(_width);
            br.Write(_height);
            br.Write(_colorCount);
            br.Write(_reserved);
            br.Write(_planes);
            br.Write(_bitCount);
            br.Write(_bytesInRes);
            br.Write(_imageOffset);
            br.Flush();
        }
    }
}
