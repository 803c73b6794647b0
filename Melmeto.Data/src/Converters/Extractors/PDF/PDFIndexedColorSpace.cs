/*
 * Turns an indexed (palette) PDF image into 32-bit pixel data. The constructor builds the palette
 * from the color-space array. It reads one byte per gray entry, or three bytes per RGB entry, from
 * either an inline string or the decoded stream of an indirect object. MakeImage then reads
 * palette indices from the image stream, 4 or 8 bits each. It writes each looked-up color as four
 * bytes, in B, G, R, A order, into a buffer of Stride × Height bytes.
 */
using System;
using System.Drawing;
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFIndexedColorSpace : PDFColorSpace
    {
        /// <summary>
        /// indexedParms[1] is the base color space name and [2] is the highest valid index, so the
        /// palette holds that value plus one entries. [3] holds the lookup data, and [0] is not
        /// read. A DeviceGray base only accepts an inline string, while DeviceRGB also accepts an
        /// indirect reference. Any other base throws NotImplementedException.
        /// </summary>
        public PDFIndexedColorSpace(object[] indexedParms)
        {
            if (indexedParms[1].Equals("DeviceGray"))
            {
                Palette = new Color[(int)indexedParms[2] + 1];
                InitializeGrayPalette((string)indexedParms[3]);
            }
            else if (indexedParms[1].Equals("DeviceRGB"))
            {
                Palette = new Color[(int)indexedParms[2] + 1];
                if (indexedParms[3] is PDFIndirectReference)
                {
                    // The referenced object is resolved on first access, and its filters are
                    // applied through DecodedStream before the palette bytes are read.
                    InitializeColorPalette(((PDFIndirectReference)indexedParms[3]).Object.DecodedStream);
                }
                else
                {
                    InitializeColorPalette((string)indexedParms[3]);
                }
            }
            else
            {
                throw new NotImplementedException($"Unsupported indexed color space '{indexedParms[1]}'");
            }
        }

        /// <summary>
        /// Entries that the lookup data does not reach keep default(Color), whose four components
        /// are all zero.
        /// </summary>
        public Color[] Palette { get; private set; }

        public override byte[] MakeImage(Stream stmIn, PDFImage image)
        {
            if (image.BitsPerComponent != 8 && image.BitsPerComponent != 4)
            {
                throw new NotImplementedException($"Currently only handle 8 & 4 bits per component. This image had {image.BitsPerComponent}");
            }

            // Each pixel takes four output bytes. For example, a width of 3 gives a Stride of 12,
            // which is already a multiple of four, so Padding works out to 0.
            this.Stride = image.Width * 4;

            // DWORD align scan lines
            if (this.Stride % 4 != 0)
            {
                this.Stride += (4 - (this.Stride % 4));
            }

            this.Padding = this.Stride - (image.Width * 4);

            byte[] imageBits = new byte[this.Stride * image.Height];

            using (Stream stm = new BufferedStream(new NonClosingStreamWrapper(stmIn)))
            {
                // i is the write offset into imageBits, and p counts the pixels written so far in
                // the current row in 4-bit mode.
                int i = 0;
                int p = 0;
                Color[] currentPalette = this.Palette;
                while (true)
                {
                    int colorIdx = stm.ReadByte();
                    if (colorIdx == -1)
                    {
                        break;
                    }
                    // Input bytes beyond what the buffer can hold are ignored, so a stream with
                    // more than Width × Height pixels ends the loop early.
                    if (i + 4 > imageBits.Length)
                    {
                        break;
                    }
                    switch (image.BitsPerComponent)
                    {
                    case 4:
                        {
                            //In 4 bit per pixel mode, there are 2 pixels per byte
                            int hiIdx = colorIdx >> 4;
                            int loIdx = colorIdx & 0x0f;
                            // Indices past the end of the palette wrap around: with a 4-entry
                            // palette, index 6 becomes 2.
                            if (hiIdx >= currentPalette.Length)
                            {
                                hiIdx = hiIdx % (currentPalette.Length);
                            }
                            if (loIdx >= currentPalette.Length)
                            {
                                loIdx = loIdx % (currentPalette.Length);
                            }
                            imageBits[i++] = currentPalette[hiIdx].B;
                            imageBits[i++] = currentPalette[hiIdx].G;
                            imageBits[i++] = currentPalette[hiIdx].R;
                            imageBits[i++] = currentPalette[hiIdx].A;
                            p += 1;
                            // The low nibble is dropped when it would fall past the row's last
                            // pixel, so with an odd width each row's final byte yields one pixel.
                            // p is then reset below, so the next byte starts a new row.
                            if (p < image.Width && i + 4 <= imageBits.Length)
                            {
                                imageBits[i++] = currentPalette[loIdx].B;
                                imageBits[i++] = currentPalette[loIdx].G;
                                imageBits[i++] = currentPalette[loIdx].R;
                                imageBits[i++] = currentPalette[loIdx].A;
                                p += 1;
                            }
                            break;
                        }
                    case 8:
                        {
                            if (colorIdx >= currentPalette.Length)
                            {
                                colorIdx = colorIdx % (currentPalette.Length);
                            }
                            imageBits[i++] = currentPalette[colorIdx].B;
                            imageBits[i++] = currentPalette[colorIdx].G;
                            imageBits[i++] = currentPalette[colorIdx].R;
                            imageBits[i++] = currentPalette[colorIdx].A;
                            break;
                        }
                    }
                    if (p >= image.Width)
                    {
                        p = 0;
                    }
                    // When the write offset lands on a row boundary, the padding bytes are skipped
                    // and keep their zero value.
                    if (i % this.Stride == 0)
                    {
                        i += this.Padding;
                    }
                }
            }
            return imageBits;
        }

        private void InitializeGrayPalette(string paletteString)
        {
            int j = 0;
            // The low byte of each character becomes one opaque gray level. Characters beyond the
            // palette size are ignored.
            for (int i = 0; i < paletteString.Length && j < Palette.Length; i++)
            {
                byte b = (byte)paletteString[i];
                Palette[j++] = Color.FromArgb(255, b, b, b);
            }
        }

        private void InitializeColorPalette(string paletteString)
        {
            int j = 0;
            // Three characters are consumed per entry, as red, green and blue, and one or two
            // trailing characters that cannot form a full entry are ignored. For example, a
            // highest index of 1 gives two entries read from six characters.
            for (int i = 0; i + 2 < paletteString.Length && j < Palette.Length; i += 3)
            {
                Palette[j++] = Color.FromArgb(255, (byte)paletteString[i], (byte)paletteString[i + 1], (byte)paletteString[i + 2]);
            }
        }

        private void InitializeColorPalette(Stream stm)
        {
            int j = 0;
            // i advances by three for each read, and the loop stops at the stream's Length or when
            // the palette is full. A read returning fewer than three bytes adds no entry.
            for (int i = 0; i < stm.Length && j < Palette.Length; i += 3)
            {
                byte[] rgb = stm.ReadBytes(3);
                if (rgb.Length == 3)
                {
                    Palette[j++] = Color.FromArgb(255, rgb[0], rgb[1], rgb[2]);
                }
            }
        }
    }
}
