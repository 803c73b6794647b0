using System;
using System.IO;
using Melmeto.IO;
using Extensions = Melmeto.Common.Extensions.StreamExtensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    /// <summary>
    /// Converts 4-byte CMYK source pixels into 4-byte destination pixels; only 8 bits per component is
    /// accepted.
    /// </summary>
    internal class PDFDeviceCMYK : PDFColorSpace
    {
        public override byte[] MakeImage(Stream stmIn, PDFImage image)
        {
            if (image.BitsPerComponent != 8) { throw new NotImplementedException(String.Format("Currently only handle 8 bits per component. This image had {0}", image.BitsPerComponent)); }

            // Each output pixel is 4 bytes, so a width of 10 gives a stride of 40 and a buffer of
            // 40 * Height bytes.
            Stride = image.Width * 4;
            if (Stride % 4 != 0) { Stride += 4 - Stride % 4; }
            Padding = Stride - image.Width * 4;

            var decoded = new byte[Stride * image.Height];

            // The source stream is wrapped so that disposing the buffered reader does not dispose
            // stmIn itself.
            using (Stream strResult = new BufferedStream(new NonClosingStreamWrapper(stmIn)))
            {
                int index = 0;

                while (true)
                {

                    // Reading stops at the first short read, so any trailing partial pixel is
                    // dropped and the unfilled rest of the buffer stays zero.
                    byte[] input = Extensions.ReadBytes(strResult, 4);

                    // If we didn't get a full pixel, break.
                    if (input.Length != 4) break;

                    // Source components are converted to RGB and written in reverse order, followed
                    // by a fixed 0xFF fourth byte.
                    int k = 255 - input[3];
                    decoded[index++] = (byte)((255 - input[2]) * k / 255);
                    decoded[index++] = (byte)((255 - input[1]) * k / 255);
                    decoded[index++] = (byte)((255 - input[0]) * k / 255);
                    decoded[index++] = 0xFF;

                    // Skips the row padding whenever a full row has been written.
                    if (index % Stride == 0) { index += Padding; }
                }
            }
            return decoded;
        }
    }
}
