/*
 * Copies a PNG from one stream to another, leaving out the chunks that the inline comments name as
 * cHRM, gAMA, iCCP and sRGB. The Image overload saves the image as PNG into a memory stream,
 * rewinds it and passes it to the stream overload. That overload checks the eight-byte signature
 * and then walks the chunks one by one, reading a big-endian length and type for each. Matched
 * types are skipped together with their checksum, and every other chunk is copied with its
 * checksum unchanged. The input must report a length and allow seeking, and the output is rewound
 * before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Common.Imaging
{
    public class PNGGammaCorrector
    {
        public static void RemoveGammaRecord(Stream stmOut, Image pngImage)
        {
            Stream tempStmIn = new MemoryStream();
            pngImage.Save(tempStmIn, ImageFormat.Png);
            // Save leaves the position at the end, so without this rewind the signature read would
            // get no bytes and the call would throw.
            tempStmIn.Position = 0;
            RemoveGammaRecord(tempStmIn, stmOut);
        }

        /// <summary>
        /// Read 32-bit big-endian integer from stream.
        /// </summary>
        private static int ReadBigEndianInt32(Stream stm)
        {
            byte[] data = stm.ReadBytes(4);
            // The file stores the most significant byte first, so the four bytes are reversed
            // before BitConverter reads them.
            return BitConverter.ToInt32(new[] { data[3], data[2], data[1], data[0] }, 0);
        }

        /// <summary>
        /// Write a 32-bit big-endian integer to stream
        /// </summary>
        /// <param name="stm"></param>
        /// <param name="value"></param>
        private static void WriteBigEndianInt32(Stream stm, int value)
        {
            byte[] raw = BitConverter.GetBytes(value);
            stm.Write(new[] { raw[3], raw[2], raw[1], raw[0] }, 0, 4);
        }

        public static void RemoveGammaRecord(Stream stmIn, Stream stmOut)
        {
            //*** Read header
            byte[] header = new byte[8];
            stmIn.Read(header, 0, 8);
            // Test for PNG signature: (137) P N G CR LF EOF LF
            if (header[0] != 137 || header[1] != 80 || header[2] != 78 || header[3] != 71 || header[4] != 13 ||
                header[5] != 10 || header[6] != 26 || header[7] != 10)
            {
                throw new InvalidDataException("Incoming stream is not a PNG");
            }
            // The signature is passed through unchanged so that the output starts as a PNG.
            stmOut.Write(header, 0, 8);

            //*** Process all chunks
            while (stmIn.Position < stmIn.Length)
            {
                //*** Read chunk
                int length = ReadBigEndianInt32(stmIn);
                int type = ReadBigEndianInt32(stmIn);
                // The limit keeps room for the data plus the 4-byte checksum: if 20 bytes remain
                // after the type, a length of 16 is the most accepted.
                if (length < 0 || length > stmIn.Length - stmIn.Position - 4)
                {
                    throw new InvalidDataException("Incoming stream contains an invalid PNG chunk length");
                }
                switch (type)
                {
                    // The skip of length plus 4 passes over the data and its trailing checksum
                    // without writing either.
                    case 1665684045:
                        //*** Found cHRM chunk - dump it
                        stmIn.Position += length + 4;
                        break;

                    case 1732332865:
                        //*** Found gAMA chunk - dump it
                        stmIn.Position += length + 4;
                        break;

                    case 1766015824:
                        //*** Found iCCP chunk - dump it
                        stmIn.Position += length + 4;
                        break;

                    case 1934772034:
                        //*** Found sRGB chunk - dump it
                        stmIn.Position += length + 4;
                        break;

                    default:
                        //*** Write chunk
                        WriteBigEndianInt32(stmOut, length);
                        WriteBigEndianInt32(stmOut, type);
                        // The buffer is sized from the checked length, so a zero-length chunk
                        // copies only its length, type and checksum.
                        var buffer = new byte[length];
                        stmIn.Read(buffer, 0, length);
                        stmOut.Write(buffer, 0, length);

                        //*** Write checksum
                        WriteBigEndianInt32(stmOut, ReadBigEndianInt32(stmIn));
                        break;
                }
            }

            // This rewind requires an output stream that supports seeking.
            stmOut.Position = 0;
        }
    }
}
