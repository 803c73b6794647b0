using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Device independent RGB color space
  /// </summary>
  /// <see>Adobe PDF 1.7 specification, section 4.5.4.3</see>
  internal class PDFDeviceRGB : PDFColorSpace
  {
    /// <summary>
    /// Shouldn't be any parameters
    /// </summary>
    public PDFDeviceRGB() { }

    /// <summary>
    /// Creates a proper bitmap for the given image data
    /// </summary>
    /// <param name="stmIn"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public override byte[] MakeImage(System.IO.Stream stmIn, PDFImage image)
    {
      if (8 != image.BitsPerComponent)
        throw new NotImplementedException(string.Format("Currently only handle 8 bits per component. This image had {0}", image.BitsPerComponent));

      Stride = (image.Width * 4); // Always four for DeviceRGB

      if (Stride % 4 != 0)
        Stride += 4 - (Stride % 4);

      Padding = Stride - (image.Width * 4);
      byte[] bits = new byte[Stride * image.Height];

      using (System.IO.Stream stmBuf = new System.IO.BufferedStream(new Melmeto.IO.NonClosingStreamWrapper(stmIn)))
      {
        int ptr = 0;
        while (true)
        {
          byte[] buffer = stmBuf.ReadBytes(sizeof(byte) * 3);
          if (buffer.Length != 3)
            break;

          bits[ptr++] = buffer[2];
          bits[ptr++] = buffer[1];
          bits[ptr++] = buffer[0];
          bits[ptr++] = 0xFF;

          if (ptr % Stride == 0)
            ptr += Padding;
        }
      }

      return bits;
    }
  }
}
